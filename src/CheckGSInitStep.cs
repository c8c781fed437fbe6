/*
 * Succeeds once GameSparks is available and no network error is simulated; otherwise retries two
 * seconds apart.
 */
using GameSparks.Core;


public class CheckGSInitStep : AuthenticationStep
{
	protected override void DoStep()
	{
		if ( !GS.Available || BaaSManager.Instance.simulateGameSparksNetworkError )
			ManageRetries( "AuthenticateDevice.CheckGameSparksInit.Fail", "CheckGSInitStep", 5, 2f );
		else
			StepSuccessful();
	}
}
