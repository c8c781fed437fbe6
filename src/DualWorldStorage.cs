/*
 * Combines two IGameWorldStorage backends: every write goes to the save backend and every read,
 * including server time and account details, to the load backend; promises and callbacks pass
 * straight through.
 */
using System;
using RSG;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using LitJson;

// This is used to load from file system and use Platform to save to Cloud
class DualWorldStorage : IGameWorldStorage
{
	private IGameWorldStorage load;
	private IGameWorldStorage save;

	public DualWorldStorage(IGameWorldStorage load, IGameWorldStorage save)
	{
		this.load = load;
		this.save = save;
	}

	/// <summary>
	/// Only the load backend is checked, so a save side that cannot be used is not reflected here.
	/// </summary>
	public bool IsAvailable { get { return load.IsAvailable; } }

    public IPromise<SelvavikWrappedBool> PushDataToPath(string dataPath, string jsonData, 
		Action<string> SuccessCallback = null,
		Action<string> FailCallback = null)
	{
		return save.PushDataToPath(dataPath, jsonData, SuccessCallback, FailCallback);
	}

	public void PushDataList(string jsonData, 
		Action<string> SuccessCallback = null,
		Action<string> FailCallback = null)
	{
		save.PushDataList (jsonData, SuccessCallback, FailCallback);
	}

    public IPromise<SelvavikWrappedDouble> FetchServerUtcMilliseconds()
	{
		return load.FetchServerUtcMilliseconds ();
	}

    public IPromise<string> FetchDocumentAtPath( string dataPath, string playerID )
    {
        return load.FetchDocumentAtPath( dataPath, playerID );
    }

    public IPromise<AccountDetails> FetchAccountDetails()
    {
        return load.FetchAccountDetails();
    }

}
