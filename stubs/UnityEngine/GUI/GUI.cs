// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI (GUI, GUILayout, GUIStyle, Event); nothing is drawn, and no button is clicked unless one is named (no device).
namespace UnityEngine
{
	public enum FontStyle
	{
		Bold = 1
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
	}

	public sealed class GUILayoutOption
	{
	}

	// No input device: the current event is never a key or mouse event.
	public sealed class Event
	{
		static readonly Event s_Current = new Event();

		public static Event current
		{
			get { return s_Current; }
		}

		public bool isKey
		{
			get { return false; }
		}

		public KeyCode keyCode
		{
			get { return KeyCode.None; }
		}
	}

	public static class GUI
	{
		/// <summary>
		/// The text of the button that the next GUI pass clicks, once; none unless set.
		/// </summary>
		public static string click;

		public static void Label(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			if (text != click)
			{
				return false;
			}
			click = null;
			return true;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return text;
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			return text;
		}
	}
}
