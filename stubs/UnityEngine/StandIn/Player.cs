// Stand-in for the Unity player's input and display: runs frames, clicks, drags and keys, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static class Player
	{
		const float FrameTime = 1f / 30f;

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step(FrameTime);
		}

		public static void Wait(float seconds) { Frames(Mathf.CeilToInt(seconds / FrameTime)); }

		/// <summary>Pointer down, OnMouseDown and the button's click on the named object, over two frames.</summary>
		public static void Click(string target)
		{
			var go = Resolve(target);
			Input.mouseDown = true;
			Engine.Step(FrameTime, () => {
				Handlers<IPointerDownHandler>(go).ForEach(h => h.OnPointerDown(new PointerEventData()));
				Message(go, "OnMouseDown");
			});
			Input.mouseUp = true;
			Engine.Step(FrameTime, () => {
				if (!go.activeInHierarchy) return;
				var toggle = go.GetComponent<Toggle>();
				if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
				var button = go.GetComponentInParent<Button>();
				if (button != null && button.interactable && button.enabled) button.onClick.Invoke();
			});
		}

		/// <summary>Presses on the first object, moves over each next one a frame at a time, and releases.</summary>
		public static void Drag(params string[] targets)
		{
			var path = targets.Select(Resolve).ToList();
			Input.mouseDown = true;
			Engine.Step(FrameTime, () => {
				Handlers<IPointerDownHandler>(path[0]).ForEach(h => h.OnPointerDown(new PointerEventData()));
				Message(path[0], "OnMouseDown");
			});
			for (int i = 1; i < path.Count; i++) {
				var from = path[i - 1];
				var to = path[i];
				Engine.Step(FrameTime, () => {
					Handlers<IPointerExitHandler>(from).ForEach(h => h.OnPointerExit(new PointerEventData()));
					Handlers<IPointerEnterHandler>(to).ForEach(h => h.OnPointerEnter(new PointerEventData()));
					Message(to, "OnMouseEnter");
				});
			}
			Input.mouseUp = true;
			Engine.Step(FrameTime);
		}

		public static void Key(KeyCode key)
		{
			Input.keyUp = key;
			Engine.Step(FrameTime);
		}

		/// <summary>The handlers of the first object from this one up that has any, as the event system bubbles.</summary>
		static List<T> Handlers<T>(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent) {
				var found = t.gameObject.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToList();
				if (found.Count > 0) return found;
			}
			return new List<T>();
		}

		static void Message(GameObject go, string message)
		{
			foreach (var b in go.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled)) Engine.Send(b, message);
		}

		/// <summary>An active object by name, or by a path of names and child indexes such as "squares/3".</summary>
		public static GameObject Find(string path)
		{
			var parts = path.Split('/');
			var go = Engine.AllSceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == parts[0]);
			foreach (var part in parts.Skip(1)) {
				if (go == null) break;
				var children = go.transform.children.Where(c => c.gameObject.activeInHierarchy).ToList();
				go = (int.TryParse(part, out int i) ? children.ElementAtOrDefault(i) : children.FirstOrDefault(c => c.name == part))?.gameObject;
			}
			return go;
		}

		static GameObject Resolve(string path)
		{
			var go = Find(path);
			if (go == null) throw new ArgumentException("No active object " + path);
			return go;
		}

		/// <summary>The active objects in hierarchy order, with what they show: texts, sprites, buttons and toggles.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (var root in Engine.scenes.Append(Engine.dontDestroy).SelectMany(s => s.roots).ToList())
				Print(root, 0, sb);
			return sb.ToString();
		}

		static bool Print(GameObject go, int depth, StringBuilder sb)
		{
			if (!go.activeInHierarchy) return false;
			var shown = Shows(go);
			var below = new StringBuilder();
			bool any = false;
			foreach (Transform child in go.transform) any |= Print(child.gameObject, depth + 1, below);
			if (shown.Length == 0 && !any) return false;
			sb.Append(new string(' ', depth * 2)).Append(go.name).Append(shown).Append('\n').Append(below);
			return true;
		}

		static string Shows(GameObject go)
		{
			var parts = new List<string>();
			foreach (var c in go.Components) {
				if (c is Behaviour b && !b.enabled) continue;
				switch (c) {
					case Text t: parts.Add("\"" + t.text + "\""); break;
					case TextMeshProUGUI t: parts.Add("\"" + t.text + "\""); break;
					case TextMesh t: parts.Add("\"" + t.text + "\""); break;
					case Image i when i.sprite != null: parts.Add("image " + i.sprite.name); break;
					case SpriteRenderer r when r.sprite != null: parts.Add("sprite " + r.sprite.name); break;
					case Button btn: parts.Add(btn.interactable ? "button" : "button (not interactable)"); break;
					case Toggle tog: parts.Add(tog.isOn ? "toggle on" : "toggle off"); break;
				}
			}
			return parts.Count == 0 ? string.Empty : ": " + string.Join(", ", parts);
		}
	}
}
