using System.Collections.Generic;
using Fabric.Answers;

/// <summary>
/// Sends the game's analytics events to Fabric Answers as custom events.
/// </summary>
public class AnalyticsManager : SingletonBehaviour<AnalyticsManager>
{
    public void SendEvent(string eventName)
    {
        Answers.LogCustom(eventName);
    }

    /// <summary>
    /// An event with one attribute, e.g. ("LoadScene", "scenename", "HomeScene").
    /// </summary>
    public void SendEvent(string eventName, string key, string value)
    {
        SendEvent(eventName, new Dictionary<string, object> { { key, value } });
    }

    public void SendEvent(string eventName, Dictionary<string, object> attributes)
    {
        Answers.LogCustom(eventName, attributes);
    }

    public void SendPurchase(float price, string isoCurrency, string productId)
    {
        SendEvent("SendPurchase", new Dictionary<string, object> { { "price", price }, { "currency", isoCurrency }, { "productId", productId } });
    }
}
