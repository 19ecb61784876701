using System;
using System.Collections;
using System.Threading;
using CJM;
using UnityEngine;

/// <summary>
/// Runs a piece of work on a background thread, then calls its completion on the main thread
/// (from a coroutine on the default persistent runner, polled once per frame). The completion
/// runs even when the work throws; the exception is logged first. The work must not touch
/// engine objects.
/// </summary>
public class ThreadRunner
{
	private readonly Action m_work;
	private readonly Action m_onCompleted;
	private volatile bool m_done;

	public ThreadRunner(Action work, Action onCompleted)
	{
		m_work = work;
		m_onCompleted = onCompleted;
	}

	public void Start()
	{
		m_done = false;
		Thread thread = new Thread(Run);
		thread.IsBackground = true;
		thread.Start();
		CoroutineJobManager.Instance.GetDefaultPersistentRunner().StartCoroutine(WaitForCompletion());
	}

	private void Run()
	{
		try {
			if(m_work != null) {
				m_work();
			}
		}
		catch(Exception e) {
			Debug.LogException(e);
		}
		finally {
			m_done = true;
		}
	}

	private IEnumerator WaitForCompletion()
	{
		while(!m_done) {
			yield return null;
		}
		m_onCompleted.InvokeSafe();
	}
}
