using System.Collections;
using UnityEngine;

namespace CJM
{
	/// <summary>
	/// Handle of one coroutine scheduled on a CoroutineJobRunner. Kill stops it if it has not ended
	/// yet; killing an ended or already killed job does nothing.
	/// </summary>
	public class CoroutineJob
	{
		private readonly CoroutineJobRunner m_runner;
		private readonly IEnumerator m_routine;
		private bool m_running;

		public bool isRunning { get { return m_running; } }

		public CoroutineJob(CoroutineJobRunner runner, IEnumerator routine)
		{
			m_runner = runner;
			m_routine = Wrap(routine);
			m_running = true;
			m_runner.StartCoroutine(m_routine);
		}

		public void Kill()
		{
			if(!m_running) {
				return;
			}
			m_running = false;
			if(m_runner != null) {
				m_runner.StopCoroutine(m_routine);
			}
		}

		private IEnumerator Wrap(IEnumerator routine)
		{
			yield return routine;
			m_running = false;
		}
	}
}
