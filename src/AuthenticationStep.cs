/*
 * Base for one retryable stage of authentication. BeginAuthStep resets the failure count and runs
 * DoStep, which a subclass ends with StepSuccessful or ManageRetries. Retries never run inline:
 * UpdateStep must be called every frame to count down the wait and rerun DoStep once it expires.
 */
using UnityEngine;
using Fabric.Answers;

public abstract class AuthenticationStep
{
	float AuthStepTimer;

	protected int failureCount;

	public bool Done { get; protected set; }

	public bool IsStarted { get; private set; }

	bool shouldRetry;

	public bool checkLogOutComplete;

	protected abstract void DoStep();

	protected AuthenticationStep()
	{
		IsStarted = false;
	}

	public void BeginAuthStep()
	{
		IsStarted = true;
		failureCount = 0;

		DoStep();
	}

	public virtual void UpdateStep()
	{

		AuthStepTimer -= Time.deltaTime;
		if ( AuthStepTimer < 0 )
			AuthStepTimer = 0;

		if ( shouldRetry && AuthStepTimer <= 0 )
		{
			shouldRetry = false;
			DoStep();
		}
	}

	protected void StepSuccessful()
	{
		Done = true;
	}

	protected void QueueRetry()
	{
		failureCount++;
		shouldRetry = true;
	}

	/// <summary>
	/// With the default of 5, failureCount climbs from 0 to 5, so DoStep runs at most six times;
	/// after that no retry is queued and Done stays false.
	/// </summary>
	protected void ManageRetries( string fabricAnswerLogStringOnClosingFailedDialog, string debugStatusInfo, int maxSilentRetries = 5, float timeToWaitBetweenRetries = 0f )
	{
		BaaSManager baasMan = BaaSManager.Instance;

		if ( failureCount < maxSilentRetries )
		{
			AuthStepTimer = timeToWaitBetweenRetries;
			QueueRetry();
		}
	}
}
