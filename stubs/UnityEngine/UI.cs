// Stand-in for the Unity engine's UI: a text that shows nothing but holds its string.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
