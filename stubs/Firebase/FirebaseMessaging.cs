// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): each TokenReceived handler gets this device's token on the next frame.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Firebase.Messaging
{
	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; internal set; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add { Engine.EachFrame(() => { value(null, new TokenReceivedEventArgs { Token = "fcm:" + SystemInfo.deviceUniqueIdentifier }); return true; }); }
			remove { }
		}
	}
}
