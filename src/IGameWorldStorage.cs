/*
 * Contract for game-world storage backends: push one JSON document or a batch, and fetch a
 * document, the server time and account details, mostly through promises.
 */
using System;
using RSG;
using UnityEngine;

// GameWorld storage interface
interface IGameWorldStorage
{
	// Is this storage available? Eg, Is facebook connected?
	bool IsAvailable { get; }

    IPromise<SelvavikWrappedBool> PushDataToPath(string dataPath, string jsonData,
        Action<string> SuccessCallback = null,
        Action<string> FailCallback = null);

    /// <summary>
    /// jsonData is a JSON list of path and data entries, as FileGameWorldStorage parses it.
    /// </summary>
    void PushDataList(string jsonData,
		 Action<string> SuccessCallback = null,
		 Action<string> FailCallback = null);

    IPromise<SelvavikWrappedDouble> FetchServerUtcMilliseconds();

    IPromise<string> FetchDocumentAtPath( string dataPath, string playerID );

    IPromise<AccountDetails> FetchAccountDetails();
}
