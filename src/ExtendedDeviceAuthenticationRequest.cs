using UnityEngine;
using GameSparks.Api.Requests;
using System.Collections.Generic;
using GameSparks.Core;

public class ExtendedDeviceAuthenticationRequest : DeviceAuthenticationRequest
{
    public ExtendedDeviceAuthenticationRequest () : base()
    {
    }

	// override the JSON data so that a provided deviceId will be sent rather than constructing it ourselves
	public void SetId( string id )
	{
		// The cast assumes the request's JSON data is a string-keyed dictionary.
		Dictionary<string, object> data = (Dictionary<string, object>) JSONData;
		data.Remove( "deviceId" );
		data.Add ("deviceId",id);
	}
}
