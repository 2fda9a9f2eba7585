/*
 * Pairs one source menu type with an array of target menu types.
 */
using UnityEngine;

public struct MenuFlow
{
	public EMenuType source;
	public EMenuType[] targets;
}
