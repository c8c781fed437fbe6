// The host program: does what the Unity player does for the game, on the console, and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Program
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Boot");
		Run(Console.In, Console.Out);
	}

	/// <summary>Starts the game afresh at a scene and runs its first frame; each scene is the object the game's SceneInit expects.</summary>
	public static void Start(string scene, string persistentDataPath = null)
	{
		if (persistentDataPath != null) Engine.PersistentDataPath = persistentDataPath;
		Engine.Reset();
		Directory.CreateDirectory(Engine.PersistentDataPath);
		Engine.SceneBuilder = name => new GameObject("SceneInit", typeof(SceneInit)).GetComponent<SceneInit>().SceneObjectInstantiator = "Scenes/" + name;
		SceneManager.LoadScene(scene);
		Player.Frames(1);
	}

	/// <summary>One command a line: click, drag, key, wait, frames, screen, quit.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				switch (words[0]) {
					case "click": Player.Click(words[1]); break;
					case "drag": Player.Drag(words.Skip(1).ToArray()); break;
					case "key": Player.Key(Enum.Parse<KeyCode>(words[1])); break;
					case "wait": Player.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
					case "frames": Player.Frames(int.Parse(words[1])); break;
					case "screen": output.Write(Player.Screen()); break;
					case "quit": return;
					default: Console.Error.WriteLine("Unknown command: " + words[0]); break;
				}
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Console.Error.WriteLine(e.Message);
			}
		}
	}
}
