using UnityEngine;

namespace CJM
{
	/// <summary>
	/// Host object that runs job coroutines. It carries no logic of its own: callers use the
	/// MonoBehaviour StartCoroutine/StopCoroutine on it, and the jobs of CommonJobs run on it.
	/// </summary>
	public class CoroutineJobRunner : MonoBehaviour
	{
	}
}
