// Stand-in for ProMouse (ProCore): the cursor position that the game sets is held and read back; no system cursor is moved.
using UnityEngine;

namespace ProCore
{
	public class ProMouse : MonoBehaviour
	{
		static ProMouse s_Instance;
		Vector2 m_Position;
		bool m_Set;

		// The one ProMouse, made on first use.
		public static ProMouse Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new GameObject("ProMouse").AddComponent<ProMouse>();
				}
				return s_Instance;
			}
		}

		public void SetCursorPosition(int x, int y)
		{
			m_Position = new Vector2(x, y);
			m_Set = true;
		}

		// The position last set, or else where Unity's input says the mouse is.
		public Vector2 GetLocalMousePosition()
		{
			return m_Set ? m_Position : (Vector2)Input.mousePosition;
		}
	}
}
