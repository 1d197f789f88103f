// Stand-in for the Unity engine (UnityEngine): the Animator, its parameters and the state it reports; nothing is animated.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType
	{
		Bool = 4
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0
	}

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash;
		internal float m_Time;

		public int shortNameHash
		{
			get { return m_Hash; }
		}

		public float normalizedTime
		{
			get { return m_Time; }
		}
	}

	public struct AnimatorTransitionInfo
	{
		public int nameHash
		{
			get { return 0; }
		}
	}

	// No clip is loaded here, so no clip info is ever handed out.
	public struct AnimatorClipInfo
	{
		public AnimationClip clip
		{
			get { return null; }
		}
	}

	// No controller asset is loaded here, so the parameters are those set so far, and the state
	// machine is plain: while a bool is true the animator stands in the state named after it (the
	// latest bool set true wins), otherwise in no state (hash 0). A state lasts one second at speed 1;
	// its normalizedTime grows with game time. There are no transitions and no clips.
	public class Animator : Behaviour
	{
		const float StateLength = 1f;

		readonly List<string> m_Names = new List<string>();
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		readonly List<string> m_TrueOrder = new List<string>();
		float m_Speed = 1f;
		string m_State;
		float m_StateTime;
		float m_LastTime;

		public AnimatorCullingMode cullingMode;

		public float speed
		{
			get { return m_Speed; }
			set
			{
				Advance();
				m_Speed = value;
			}
		}

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				var result = new AnimatorControllerParameter[m_Names.Count];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = new AnimatorControllerParameter { name = m_Names[i], type = AnimatorControllerParameterType.Bool };
				}
				return result;
			}
		}

		// Unity hashes names with CRC-32 of their UTF-8 bytes; the empty name gives 0.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return (int)~crc;
		}

		public void SetBool(string name, bool value)
		{
			if (!m_Bools.ContainsKey(name))
			{
				m_Names.Add(name);
			}
			m_Bools[name] = value;
			m_TrueOrder.Remove(name);
			if (value)
			{
				m_TrueOrder.Add(name);
			}
			string state = m_TrueOrder.Count > 0 ? m_TrueOrder[m_TrueOrder.Count - 1] : null;
			if (state != m_State)
			{
				EnterState(state);
			}
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		// Puts every parameter back to its default (false) and leaves the state.
		public void Rebind()
		{
			foreach (string name in m_Names)
			{
				m_Bools[name] = false;
			}
			m_TrueOrder.Clear();
			EnterState(null);
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			return new AnimatorTransitionInfo();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			if (m_State == null)
			{
				return new AnimatorStateInfo();
			}
			return new AnimatorStateInfo { m_Hash = StringToHash(m_State), m_Time = m_StateTime / StateLength };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}

		void EnterState(string state)
		{
			m_State = state;
			m_StateTime = 0f;
			m_LastTime = Time.time;
		}

		void Advance()
		{
			float now = Time.time;
			if (enabled)
			{
				m_StateTime += (now - m_LastTime) * m_Speed;
			}
			m_LastTime = now;
		}
	}
}
