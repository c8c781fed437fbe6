// Stand-in for the GameSparks SDK's requests (GameSparks.Api.Requests): builders of what is sent to the stand-in server.
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);
		public LogEventRequest SetEventAttribute(string key, string value) => Set(key, value);
		public LogEventRequest SetEventAttribute(string key, GSRequestData value) => Set(key, value.BaseData);
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() { Set("deviceId", SystemInfo.deviceUniqueIdentifier); }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) => Set("doNotLinkToCurrentPlayer", value);
		public FacebookConnectRequest SetSwitchIfPossible(bool value) => Set("switchIfPossible", value);
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest SetDisplayName(string displayName) => Set("displayName", displayName);
		public ChangeUserDetailsRequest SetLanguage(string language) => Set("language", language);
	}

	public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
	{
		public PushRegistrationRequest SetDeviceOS(string deviceOS) => Set("deviceOS", deviceOS);
		public PushRegistrationRequest SetPushId(string pushId) => Set("pushId", pushId);
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse> { }

	public class LeaderboardRequest<TRequest, TResponse> : GSTypedRequest<TRequest, TResponse> where TRequest : LeaderboardRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
	{
		public TRequest SetSocial(bool social) => Set("social", social);
		public TRequest SetLeaderboardShortCode(string shortCode) => Set("leaderboardShortCode", shortCode);
		public TRequest SetEntryCount(long entryCount) => Set("entryCount", entryCount);
	}

	public class LeaderboardDataRequest : LeaderboardRequest<LeaderboardDataRequest, LeaderboardDataResponse> { }

	public class AroundMeLeaderboardRequest : LeaderboardRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse> { }
}
