// Stand-in for Unity's UI (namespace UnityEngine.UI): plain values that the host reads as the screen.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
		public float fillAmount;
	}

	public class Button : Component
	{
		public Image image;
	}
}
