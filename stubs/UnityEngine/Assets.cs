// Stand-in for Unity's plain asset types: Texture2D, Sprite, AudioClip, AnimationClip (named placeholders; nothing is drawn or played).
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width, height;

		Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public enum SpriteMeshType { Tight }

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		/// <summary>In pixels from the rect's corner, as Unity gives it.</summary>
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;

		/// <summary>pivot is normalized (0..1 across rect); the sprite takes the texture's name.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = texture.name, texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return Create(texture, rect, pivot, pixelsPerUnit);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AnimationClip : Object
	{
	}
}
