// Stand-in for Unity's static services: Time, Input, Random, Mathf, Debug, Application, SystemInfo, Shader.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }

		public static float time { get; private set; }

		public static int frameCount { get; private set; }

		internal static void Advance(float seconds)
		{
			deltaTime = seconds;
			time += deltaTime;
			frameCount++;
		}

		internal static void Clear()
		{
			deltaTime = time = 0f;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	/// <summary>Holds the input the player gives for the current frame.</summary>
	public static class Input
	{
		internal static bool mouseDown, mouseUp;
		internal static KeyCode keyUp;

		/// <summary>
		/// Always 0 here; Unity counts the touches on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && keyUp == key; }

		internal static void Clear()
		{
			mouseDown = mouseUp = false;
			keyUp = KeyCode.None;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max) { return min + (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min); }

		/// <summary>The maximum is excluded; an empty range gives min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	public static class Mathf
	{
		public static int Abs(int i) { return Math.Abs(i); }

		public static float Min(float a, float b) { return Math.Min(a, b); }

		public static int Min(int a, int b) { return Math.Min(a, b); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public enum LogType
	{
		Error,
		Warning,
		Log
	}

	/// <summary>Logs go to standard error, so the screen on standard output stays readable.</summary>
	public static class Debug
	{
		/// <summary>
		/// Always false here; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(LogType.Log, message); }

		public static void LogWarning(object message) { Write(LogType.Warning, message); }

		public static void LogError(object message) { Write(LogType.Error, message); }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine("[" + type + "] " + text);
			Application.Raise(text, type);
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string version { get { return Engine.Version; } }

		/// <summary>
		/// Always Android here, whatever machine runs it; Unity reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>
		/// Always English here; Unity reports the language set on the device.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static string streamingAssetsPath { get { return Engine.DataPath + "/StreamingAssets"; } }

		/// <summary>There is no browser here: the address is printed.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
			Debug.Log("OpenURL " + url);
		}

		public static void Quit() { Engine.QuitRequested = true; }

		internal static void Raise(string text, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(text, string.Empty, type);
		}
	}

	public static class SystemInfo
	{
		/// <summary>Stable for this machine, as a device's identifier is.</summary>
		public static string deviceUniqueIdentifier {
			// A SHA-1 of the machine name here; Unity reads an identifier from the device itself.
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public static class AndroidJNIHelper
	{
		public static bool debug;
	}

	/// <summary>Nothing is drawn here, so shader globals have no reader.</summary>
	public static class Shader
	{
		public static void SetGlobalFloat(string name, float value) { }

		public static void SetGlobalVector(string name, Vector4 value) { }
	}
}
