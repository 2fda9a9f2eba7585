using UnityEngine;
using SocialNetworking;

/// <summary>
/// MonoBehaviour with no members.
/// </summary>
public class GameMenuFriends : MonoBehaviour
{
}
