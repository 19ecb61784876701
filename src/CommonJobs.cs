using System;
using System.Collections;
using UnityEngine;

namespace CJM
{
	/// <summary>
	/// Ready-made jobs, run on the default persistent runner, so they outlive the scene that
	/// scheduled them unless killed.
	/// </summary>
	public static class CommonJobs
	{
		/// <summary>
		/// Calls an action once, after a delay in seconds of real time, so it also runs while Time.timeScale is 0.
		/// </summary>
		public static class DeferredExecutionJob
		{
			public static CoroutineJob Start(float delay, Action action)
			{
				return new CoroutineJob(CoroutineJobManager.Instance.GetDefaultPersistentRunner(), Run(delay, action));
			}

			private static IEnumerator Run(float delay, Action action)
			{
				if(delay > 0f) {
					yield return new WaitForSecondsRealtime(delay);
				}
				action.InvokeSafe();
			}
		}

		/// <summary>
		/// Calls an action once, on the next frame.
		/// </summary>
		public static class NextFrameExecutionJob
		{
			public static CoroutineJob Start(Action action)
			{
				return new CoroutineJob(CoroutineJobManager.Instance.GetDefaultPersistentRunner(), Run(action));
			}

			private static IEnumerator Run(Action action)
			{
				yield return null;
				action.InvokeSafe();
			}
		}
	}
}
