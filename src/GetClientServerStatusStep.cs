public class GetClientServerStatusStep : AuthenticationStep
{
	protected override void DoStep()
	{
		// The failure path retries with the default limit of five.
		BaaSManager.Instance.GetClientServerStatus( s =>
		{
			// no maintenance menu/required version menu and server is ok
			StepSuccessful();
		},
		s =>
		{
			// error or maintenance menu/required version menu
			ManageRetries( string.Empty, string.Empty );
		} );
	}
}
