// Stand-in for Unity's UI components (UnityEngine.UI): they keep the state the scripts set and
// read, and draw nothing. A Button's onClick is invoked by the host.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Material material;
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize;
		public Vector2 spacing;
		public int constraintCount;
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition = 1f;
	}
}
