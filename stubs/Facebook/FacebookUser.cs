// Stand-in only: the Facebook accounts the Facebook stand-in signs in, and the access tokens it has issued for them.
using System;
using System.Collections.Generic;

namespace Facebook.StandIn
{
	public class FacebookUser
	{
		public string id, first_name, name;
		public List<string> friends = new List<string>(); // the ids of this account's friends

		// The account LogInWithReadPermissions signs in on this device; null: the player refuses the login.
		public static FacebookUser Device = new FacebookUser { id = "100000000000001", first_name = "Alex", name = "Alex Moss" };

		static readonly Dictionary<string, FacebookUser> tokens = new Dictionary<string, FacebookUser>();

		internal string Issue()
		{
			var token = "EAA" + Guid.NewGuid().ToString("N");
			tokens[token] = this;
			return token;
		}

		internal static FacebookUser OfToken(string token) => token != null && tokens.TryGetValue(token, out var user) ? user : null;
	}
}
