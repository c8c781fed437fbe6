/*
 * Authenticates the device with GameSparks. On success the step is marked done, the optional
 * callback gets the response, and only then is the user id stored on BaaSManager and an Answers
 * event logged. Errors go through ManageRetries with five immediate silent retries.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

using Fabric.Answers;

public class GameSparksAuthenticationStep : AuthenticationStep
{
	Action<AuthenticationResponse> OnSuccessCallback;

	public GameSparksAuthenticationStep( Action<AuthenticationResponse> onSuccessCallback )
	{
		OnSuccessCallback = onSuccessCallback;
	}

	protected override void DoStep()
	{
		new DeviceAuthenticationRequest ().Send( ProcessGSAuthResponse );
	}

	void ProcessGSAuthResponse( AuthenticationResponse response )
	{
		if ( !response.HasErrors )
		{
			StepSuccessful();

			if ( OnSuccessCallback != null )
				OnSuccessCallback( response );

			BaaSManager.Instance.UserId = response.UserId;
			Answers.LogCustom( "AuthenticateDevice.GameSparksAuthStep.Success" );
		}
		else
		{
			ManageRetries( "AuthenticateDevice.GameSparksAuthStep.Fail", "ProcessGSAuthResponse" );
		}
	}
}
