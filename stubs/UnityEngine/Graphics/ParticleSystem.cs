// Stand-in for the Unity engine (UnityEngine): ParticleSystem: playing state and module values held, no particles.
namespace UnityEngine
{
	/// <summary>
	/// No particles exist in this stub. Play and Stop only flip m_Playing, and emission, shape and
	/// the start values are stored and read back without effect, unlike Unity, where playing emits
	/// particles. A MinMaxCurve holds only constants.
	/// </summary>
	public class ParticleSystem : Component
	{
		bool m_Playing;
		int m_MaxParticles = 1000;
		MinMaxCurve m_StartSpeed = 5f;
		MinMaxCurve m_StartSize = 1f;
		MinMaxCurve m_StartRotation = 0f;
		bool m_EmissionEnabled = true;
		Vector3 m_ShapeScale = Vector3.one;

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		// The modules are views on the system: a copy writes through, as in Unity.
		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		public struct MinMaxCurve
		{
			internal readonly float constantMin;
			internal readonly float constantMax;

			public MinMaxCurve(float constant)
			{
				constantMin = constant;
				constantMax = constant;
			}

			public MinMaxCurve(float min, float max)
			{
				constantMin = min;
				constantMax = max;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system)
			{
				m_System = system;
			}

			public int maxParticles
			{
				get { return m_System.m_MaxParticles; }
				set { m_System.m_MaxParticles = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return m_System.m_StartSpeed; }
				set { m_System.m_StartSpeed = value; }
			}

			public MinMaxCurve startSize
			{
				get { return m_System.m_StartSize; }
				set { m_System.m_StartSize = value; }
			}

			public MinMaxCurve startRotation
			{
				get { return m_System.m_StartRotation; }
				set { m_System.m_StartRotation = value; }
			}
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system)
			{
				m_System = system;
			}

			public bool enabled
			{
				get { return m_System.m_EmissionEnabled; }
				set { m_System.m_EmissionEnabled = value; }
			}
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_System;

			internal ShapeModule(ParticleSystem system)
			{
				m_System = system;
			}

			public Vector3 scale
			{
				get { return m_System.m_ShapeScale; }
				set { m_System.m_ShapeScale = value; }
			}
		}
	}
}
