using RSG;
using UnityEngine;

/// <summary>
/// Extensions to RSG library
/// </summary>
public static class SelvavikPromiseExtension
{
    /// <summary>
    /// Configure default error handling on Promise. Pass in and return promise.
    ///
    /// Example:
    ///
    ///     myPromise = myPromise.WithDefaultErrorHandling();
    ///
    /// </summary>
    public static IPromise WithDefaultErrorHandling(this IPromise pending)
    {
        // The handler only logs and does not rethrow. Keep the returned promise, as in the
        // example, so later calls chain after the handler.
        return pending.Catch((ex) =>
        {
            Debug.LogError("Promise failed with exception: " + ex + "\n" + ex.StackTrace);
        });
    }

    /// <summary>
    /// Configure default error handling on Promise. Pass in and return promise.
    ///
    /// Example:
    ///
    ///     myPromise = myPromise.WithDefaultErrorHandling();
    ///
    /// </summary>
    public static IPromise<T> WithDefaultErrorHandling<T>(this IPromise<T> pending)
    {
        return pending.Catch((ex) =>
        {
            Debug.LogError("Promise failed with exception: " + ex + "\n" + ex.StackTrace);
        });
    }
}
