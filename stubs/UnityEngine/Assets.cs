// Stand-in for Unity's asset types (placeholder: the data worker's Assets.cs replaces this file).
namespace UnityEngine
{
	public class Sprite : Object { public Rect rect; public float pixelsPerUnit = 100; }
	public class AudioClip : Object { }
	public class AnimationClip : Object { }
}
