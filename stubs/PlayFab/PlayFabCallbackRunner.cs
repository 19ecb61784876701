// Part of the PlayFab SDK stand-in (game backend SDK), no vendor type: a hidden object kept across
// scenes whose Update runs the answers queued by PlayFabClientAPI, so that every call answers
// through its callbacks on a later frame of the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab.Internal
{
	internal sealed class PlayFabCallbackRunner : MonoBehaviour
	{
		private static PlayFabCallbackRunner s_instance;
		private static readonly List<Action> s_queue = new List<Action>();

		/// <summary>Queues work for the next frame, creating the runner on first use.</summary>
		public static void Enqueue(Action action)
		{
			if (s_instance == null)
			{
				GameObject runnerObject = new GameObject("PlayFabStandIn");
				DontDestroyOnLoad(runnerObject);
				s_instance = runnerObject.AddComponent<PlayFabCallbackRunner>();
			}
			s_queue.Add(action);
		}

		private void Update()
		{
			if (s_instance != this || s_queue.Count == 0)
			{
				return;
			}
			// Work queued by a callback waits for the next frame.
			Action[] due = s_queue.ToArray();
			s_queue.Clear();
			for (int i = 0; i < due.Length; i++)
			{
				try
				{
					due[i]();
				}
				catch (Exception e)
				{
					// Like the engine with an exception in Update: logged, and the frame goes on.
					Debug.LogError(e.ToString());
				}
			}
		}
	}
}
