/*
 * Asks the GameSparks backend for server status by sending a STATUS_CHECK event carrying the
 * client version and OS, then merges the response's "data" object into
 * ClientServerConfig.singleton. The merged flags decide the outcome: maintenance re-runs the whole
 * check through ShowMaintenanceMenu, updateRequired calls ShowRequiredVersionMenu, and otherwise
 * successAndNoMenu receives the response JSON. A response with errors goes to failCallback when
 * one is given.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using UnityEngine;
using FullSerializer;

public static class ClientServerStatusCheck
{
	const string STATUS_CHECK = "STATUS_CHECK";

	const string CLIENTVERSION = "CLIENTVERSION";

	const string CLIENTOS = "CLIENTOS";

	public static void GetClientServerStatus( Action<string> successAndNoMenu, Action<string> failCallback = null )
	{
		var clientVersion = ApplicationVersion.Version;
		var clientOs = GetOsForClientConfig();

		new LogEventRequest()
			.SetEventKey( STATUS_CHECK )
			.SetEventAttribute( CLIENTVERSION, clientVersion )
			.SetEventAttribute( CLIENTOS, clientOs )
			.Send( response =>
			{
				if ( !response.HasErrors )
				{
					Debug.Log( "#auth#GetClientServerStatus success:" + response );
					var newConfig = MergeChangesToClientServerConfig( response );

					// Maintenance is checked first, so a config with both flags set takes this
					// branch; in the update branch neither callback runs.
					if ( newConfig.maintenance )
						ShowMaintenanceMenu(() =>
						{
							GetClientServerStatus(successAndNoMenu, failCallback);
						});
					else if ( newConfig.updateRequired )
						ShowRequiredVersionMenu();
					else
						successAndNoMenu( response.JSONString );
				}
				else
				{
					Debug.Log( "#auth#GetClientServerStatus is FAIL" );
					if ( failCallback != null )
						failCallback( response.JSONString );
				}
			} );
	}

	static ClientServerConfig MergeChangesToClientServerConfig( LogEventResponse response )
	{
		GSData configChanges = response.ScriptData.GetGSData( "data" );

		fsData parsedData = fsJsonParser.Parse( configChanges.JSON );

		ClientServerConfigExtensions.Merge( ClientServerConfig.singleton, parsedData, ref ClientServerConfig.singleton );

		return ClientServerConfig.singleton;
	}

	public static void ShowRequiredVersionMenu()
	{
	}

	public static void ShowMaintenanceMenu(Action retryAction)
	{
		// The retry runs immediately, so while the server keeps reporting maintenance the requests
		// repeat back to back.
		retryAction();
	}

	static bool ShouldShowBlackBackground()
	{
		return false;
	}

	public static string GetOsForClientConfig()
	{
		return "android";
	}
}
