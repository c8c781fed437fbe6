// Stand-in for the RSG promises library: IPromise, IPromise<T>, Promise and Promise<T> as the game chains them.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace RSG
{
	public interface IPromise
	{
		IPromise Then(Action onResolved);
		IPromise Catch(Action<Exception> onRejected);
	}

	public interface IPromise<T>
	{
		IPromise Then(Action<T> onResolved);
		IPromise<T> Catch(Action<Exception> onRejected);
	}

	// The settled value or error of one promise and the handlers waiting for it.
	sealed class Outcome
	{
		bool settled, handled;
		object value;
		Exception error;
		Action waiting;

		internal Outcome(Action<Action<object>, Action<Exception>> resolver = null)
		{
			try { resolver?.Invoke(v => Settle(v, null), e => Settle(null, e)); }
			catch (Exception e) { Settle(null, e); }
		}

		void Settle(object v, Exception e)
		{
			if (settled)
				return;
			settled = true;
			value = v;
			error = e;
			// A rejection nobody has taken up by the next frame is reported.
			if (e != null)
				Engine.EachFrame(() => { if (!handled) Debug.LogError("Unhandled promise rejection: " + e); return true; });
			waiting?.Invoke();
			waiting = null;
		}

		// The next promise: resolved after onValue (with the value handed on); rejected with the error when
		// there is no onError, after onError (which takes it up, so it is not reported), or with what a handler throws.
		internal Outcome Next(Action<object> onValue, Action<Exception> onError)
		{
			handled = true;
			Outcome next = new Outcome();
			Action run = () =>
			{
				if (error != null && onError == null)
					next.Settle(null, error);
				else
					try
					{
						if (error == null)
							onValue?.Invoke(value);
						else
							onError(error);
						next.handled = error != null;
						next.Settle(onValue == null ? value : null, error);
					}
					catch (Exception e) { next.Settle(null, e); }
			};
			if (settled)
				run();
			else
				waiting += run;
			return next;
		}
	}

	public class Promise : IPromise
	{
		readonly Outcome outcome;

		internal Promise(Outcome outcome) { this.outcome = outcome; }

		public Promise(Action<Action, Action<Exception>> resolver) : this(new Outcome((resolve, reject) => resolver(() => resolve(null), reject))) { }

		public IPromise Then(Action onResolved) { return new Promise(outcome.Next(v => onResolved(), null)); }

		public IPromise Catch(Action<Exception> onRejected) { return new Promise(outcome.Next(null, onRejected)); }

		// Runs each step after the one before resolves; the first rejection stops the rest and rejects the sequence.
		public static IPromise Sequence(params Func<IPromise>[] steps)
		{
			return new Promise((resolve, reject) =>
			{
				int i = 0;
				Action next = null;
				next = () => { if (i == steps.Length) resolve(); else steps[i++]().Then(next).Catch(reject); };
				next();
			});
		}

		// Resolves when every promise has resolved, rejects on the first rejection.
		public static IPromise All(params IPromise[] promises)
		{
			return new Promise((resolve, reject) =>
			{
				int left = promises.Length;
				if (left == 0)
					resolve();
				foreach (IPromise p in promises)
					p.Then(() => { if (--left == 0) resolve(); }).Catch(reject);
			});
		}
	}

	public class Promise<T> : IPromise<T>
	{
		readonly Outcome outcome;

		Promise(Outcome outcome) { this.outcome = outcome; }

		public Promise(Action<Action<T>, Action<Exception>> resolver) : this(new Outcome((resolve, reject) => resolver(v => resolve(v), reject))) { }

		public static IPromise<T> Resolved(T value) { return new Promise<T>((resolve, reject) => resolve(value)); }

		public IPromise Then(Action<T> onResolved) { return new Promise(outcome.Next(v => onResolved(v is T t ? t : default(T)), null)); }

		public IPromise<T> Catch(Action<Exception> onRejected) { return new Promise<T>(outcome.Next(null, onRejected)); }
	}
}
