// Stand-in for the Unity engine (UnityEngine): the legacy Animation component, its states and clips; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length
		{
			get { return 0f; }
		}
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		internal bool m_Playing;

		public float time;
		public float speed = 1f;
	}

	// The prefab's clips are not loaded here, so a clip asked for by name is taken to exist and gets
	// its state then. Playing is a held flag: a clip plays until Stop or until another is played.
	public class Animation : Behaviour
	{
		const string DefaultClip = "";

		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in m_States.Values)
				{
					if (state.m_Playing)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state;
			return m_States.TryGetValue(name, out state) && state.m_Playing;
		}

		public AnimationClip GetClip(string name)
		{
			return State(name).m_Clip;
		}

		public bool Play()
		{
			return Play(DefaultClip);
		}

		// As in Unity, the other clips stop, and a clip already playing goes on without rewinding.
		public bool Play(string name)
		{
			AnimationState played = State(name);
			foreach (AnimationState state in m_States.Values)
			{
				if (state != played && state.m_Playing)
				{
					state.m_Playing = false;
					state.time = 0f;
				}
			}
			played.m_Playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in m_States.Values)
			{
				state.m_Playing = false;
				state.time = 0f;
			}
		}

		AnimationState State(string name)
		{
			AnimationState state;
			if (!m_States.TryGetValue(name, out state))
			{
				state = new AnimationState { m_Clip = new AnimationClip { name = name } };
				m_States.Add(name, state);
			}
			return state;
		}
	}
}
