/*
 * Static singleton of client settings, preset with identical store and rate links and offers
 * enabled; updateRequired and maintenance start false.
 */
using UnityEngine;
using GameSparks.Api.Responses;

public class ClientServerConfig
{
	public static ClientServerConfig singleton = new ClientServerConfig
	{
		storeUrl = "market://details?id=com.selvavik.elevenz",
		rateUrl = "market://details?id=com.selvavik.elevenz",
		offersEnabled = true
	};

	public bool updateRequired;
	public bool maintenance;
	public bool offersEnabled;
	public string storeUrl = string.Empty;
	public string rateUrl = string.Empty;
}
