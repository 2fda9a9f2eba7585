/*
 * Holds one Facebook user together with a position and a score, both plain ints.
 */
using UnityEngine;

public struct FriendWithScore
{
	public SocialNetworking.FacebookUser friend;
	public int position ;
	public int score;
}
