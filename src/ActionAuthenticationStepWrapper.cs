/*
 * Adapts a non-null Action into an authentication step that runs it and then marks itself done.
 */
using System;

public class ActionAuthenticationStepWrapper : AuthenticationStep
{
	Action doStep;

	public ActionAuthenticationStepWrapper( Action doStep )
	{
		if ( doStep == null )
			throw new ArgumentNullException();

		this.doStep = doStep;
	}

	protected override void DoStep()
	{
		doStep();
		StepSuccessful();
	}
}
