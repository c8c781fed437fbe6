// Stand-in for Unity's rendering and animation components: they hold their state; nothing is drawn or animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;

		/// <summary>The sprite's size in world units, scaled by the transform.</summary>
		public Bounds bounds {
			get {
				var size = sprite == null ? Vector3.zero : new Vector3(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit, 0f);
				var s = transform.localScale;
				return new Bounds { size = new Vector3(size.x * s.x, size.y * s.y, 0f) };
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Animation : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		string playing;

		public bool isPlaying { get { return playing != null; } }

		/// <summary>Plays a clip the component holds; the stand-in's clips never end.</summary>
		public bool Play(string animation)
		{
			if (!clips.Exists(c => c != null && c.name == animation)) return false;
			playing = animation;
			return true;
		}
	}
}
