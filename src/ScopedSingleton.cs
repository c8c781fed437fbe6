/*
 * Offers lazy singletons in several forms. Singleton<T> and ScopedSingleton<T> create a plain
 * object on first access to Instance; the scoped form also registers it with
 * ScopedSingletonManager, whose DestroyScopedSingletons calls OnDestroy on every registered object
 * and then empties its list. SingletonBehaviour<T> adopts the one matching component in the loaded
 * scenes or builds a persistent GameObject for it, while ScopedSingletonBehaviour<T> only adopts
 * an existing component and never creates one.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScopedSingletonManager : Singleton<ScopedSingletonManager>
{
	List<IScopedSingleton> listOfSingletons = new List<IScopedSingleton> ();

	public ScopedSingletonManager ()
	{
	}

	public void RegisterScopedSingleton (IScopedSingleton singleton)
	{
		listOfSingletons.Add (singleton);
	}

	public void UnRegisterScopedSingleton (IScopedSingleton singleton)
	{
		listOfSingletons.Remove (singleton);
	}

	public void DestroyScopedSingletons ()
	{
		// Calls run in registration order; the list is cleared afterwards, so objects registered
		// later start a fresh registry.
		for (int i = 0; i < listOfSingletons.Count; i++) {
			listOfSingletons [i].OnDestroy ();
		}
		listOfSingletons.Clear ();
	}

	public void LogSingletons ()
	{
		for (int i = 0; i < listOfSingletons.Count; i++) {
			Debug.Log ("Singleton: " + listOfSingletons [i].GetType ());
		}
	}
}

public class Singleton <T> where T : Singleton<T>, new ()
{
	static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				Debug.Log ("#SINGLETON#Create Instance Singleton: " + typeof(T).Name);
				_instance = new T ();
			}
			return _instance;
		}
	}
}

public class ScopedSingleton <T> where T : ScopedSingleton <T>, IScopedSingleton, new ()
{
	protected static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				Debug.Log ("#SCOPEDSINGLETON#Create Instance ScopedSingleton: " + typeof(T).Name);
				_instance = new T ();

				// Registration happens only when a new object is created, so after Destroy clears
				// the reference the next access creates and registers a fresh one.
				ScopedSingletonManager.Instance.RegisterScopedSingleton (_instance);
			}
			return _instance;
		}
	}

	//only use this to call empty functions like _InitPerson which creates the instance and needs nothing else, but pisses of the code analysers
	public static T InstanceForBracketMethodCalls {
		get {
			if (_instance == null) {
				Debug.Log ("#SCOPEDSINGLETON#Create InstanceForBracketMethodCalls: " + typeof(T).Name);
				_instance = new T ();
				ScopedSingletonManager.Instance.RegisterScopedSingleton (_instance);
			}
			return _instance;
		}
	}

	public void Destroy()
	{
		Debug.Log ("#SCOPEDSINGLETON#Destroy " + typeof(T).Name);
		// Only the static reference is cleared; the object stays in the manager's list until it is
		// removed or the list is cleared there.
		_instance = null;
	}
}

public class SingletonBehaviour <T> : MonoBehaviour where T : SingletonBehaviour<T> {

	static T _instance;

	public static T Instance {
		get {
			// Unity's bool conversion treats a destroyed component as missing, so it is looked up
			// again.
			if (!_instance) {
				var objs = FindObjectsOfType<T> ();
				if (objs.Length > 0) {

					if (objs.Length == 1) {
						_instance = objs [0];
						_instance.gameObject.name = typeof(T).Name;
						return _instance;
					}

					// With duplicates every copy is destroyed and a new one is created below.
					Debug.LogError ("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");
					foreach (var obj in objs) {
						Destroy (obj.gameObject);
					}
				}

				Debug.Log ("#SingletonBehaviour#Create Instance SingletonBehaviour: " + typeof(T));

				var gameObject = new GameObject (typeof(T).Name, typeof(T));
				_instance = gameObject.GetComponent<T> ();

				DontDestroyOnLoad (gameObject);
			}

			return _instance;
		}
	}
}

public class ScopedSingletonBehaviour <T> : MonoBehaviour where T : ScopedSingletonBehaviour<T>
{
	static T _instance;

	public static T Instance {
		get {
			// If exactly one component is not found, nothing is created and the unset or destroyed
			// reference is returned.
			if (!_instance) {
				var objs = FindObjectsOfType<T> ();
				if (objs.Length > 0) {

					if (objs.Length == 1) {
						if(_instance == null)
						{
							Debug.Log ("#ScopedSingletonBehaviour#Create Instance ScopedSingletonBehaviour: " + typeof(T));
						}

						_instance = objs [0];
						_instance.gameObject.name = typeof(T).Name;
						return _instance;
					}

					Debug.LogError ("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");

					foreach (T obj in objs) {

						Destroy (obj.gameObject);
					}
				}
			}
			return _instance;
		}
	}

	protected void Destroy(){
		Debug.Log ("#ScopedSingletonBehaviour#Destroy " + typeof(T).Name);
		_instance = null;
	}
}
