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
        // The handler only logs; the rejection still reaches a Catch chained on the returned
        // promise, as in the example.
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
