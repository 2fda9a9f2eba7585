/*
 * Persistent singleton holding Facebook user data: the local player in facebookMe and friends in
 * facebookFriends, keyed by string. Start does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialNetworking : MonoBehaviourSingletonPersistent<SocialNetworking>
{	
	public class FacebookUserBase
	{
		public string id = string.Empty;
		public string name = string.Empty;
	}
	
	public class FacebookUser : FacebookUserBase
	{
		public Texture2D profileImage = null;
	}
	
	public FacebookUser facebookMe = new FacebookUser();
	public Dictionary<string, FacebookUser> facebookFriends = new Dictionary<string, FacebookUser>();
	
	void Start ()
	{

	}
}
