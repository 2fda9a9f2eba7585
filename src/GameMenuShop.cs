/*
 * Empty MonoBehaviour with no fields, methods or per-frame behaviour.
 */
using UnityEngine;
using static SocialNetworking;

public class GameMenuShop : MonoBehaviour
{
}
