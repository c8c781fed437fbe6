// Stand-in for Unity's UI (UnityEngine.UI) and UnityEvent: plain components holding their state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>A call stored with the event: a method of a target object, with an optional argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public string argument;

		internal void Invoke(object dynamicArgument)
		{
			if (!target) return;
			foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)) {
				if (m.Name != method || m.GetParameters().Length > 1) continue;
				var ps = m.GetParameters();
				object arg = ps.Length == 0 ? null : argument == null ? dynamicArgument
					: ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, argument)
					: Convert.ChangeType(argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
				m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
				return;
			}
			Debug.LogError("No method " + method + " on " + target.name);
		}
	}

	[Serializable]
	public class UnityEvent
	{
		public List<PersistentCall> calls = new List<PersistentCall>();
		[NonSerialized] UnityAction listeners;

		public void AddListener(UnityAction call) { listeners += call; }

		public void Invoke()
		{
			foreach (var c in calls) c.Invoke(null);
			if (listeners != null) listeners();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		public List<PersistentCall> calls = new List<PersistentCall>();
		[NonSerialized] UnityAction<T0> listeners;

		public void AddListener(UnityAction<T0> call) { listeners += call; }

		public void Invoke(T0 arg0)
		{
			foreach (var c in calls) c.Invoke(arg0);
			if (listeners != null) listeners(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// A plain field here, so any value is kept; Unity's Image.fillAmount is a property that
		/// clamps to 0–1.
		/// </summary>
		public float fillAmount = 1f;
	}

	/// <summary>
	/// Empty in this stub; Unity's ColorBlock carries the normal, highlighted, pressed and disabled
	/// colours with a colour multiplier and fade duration.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn {
			get { return m_IsOn; }
			set { if (m_IsOn != value) onValueChanged.Invoke(m_IsOn = value); }
		}
	}

	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		[SerializeField] float m_Value;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value {
			get { return m_Value; }
			set {
				value = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value != value) onValueChanged.Invoke(m_Value = value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;

			public OptionData() { }

			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		[SerializeField] int m_Value;
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		public int value {
			get { return m_Value; }
			set {
				value = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
				if (m_Value == value) return;
				m_Value = value;
				RefreshShownValue();
				onValueChanged.Invoke(value);
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : string.Empty;
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = string.Empty;
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();

		public string text {
			get { return m_Text; }
			set { if (m_Text != value) onValueChanged.Invoke(m_Text = value ?? string.Empty); }
		}
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
	}

	/// <summary>
	/// Nothing here positions the children; Unity's GridLayoutGroup lays them out in cells of
	/// cellSize.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
	}
}
