// A stand-in for Unity's engine, written from what this project calls: UI text and images, held as values, not drawn.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public int fontSize = 14;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	/// <summary>
	/// Only the colour is kept here; Unity's Image also has a sprite and fill settings.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Image : Behaviour
	{
		public Color color = Color.white;
	}
}
