// Stand-in for the Unity engine (UnityEngine): coroutines and the instructions they yield, resumed by the player loop (Engine).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal double m_ResumeAt;
		internal int m_YieldFrame;
		internal Coroutine m_Child;
		internal bool m_Done;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double m_Until;

		public WaitForSecondsRealtime(float time)
		{
			// Time here is Time.s_Unscaled, which the player loop advances by a fixed step each
			// frame, not the wall clock that Unity's realtime wait reads.
			m_Until = Time.s_Unscaled + time;
		}

		public override bool keepWaiting
		{
			get { return Time.s_Unscaled < m_Until; }
		}
	}
}
