using UnityEngine;

namespace CJM
{
	/// <summary>
	/// Gives the runners that coroutine jobs use. The default persistent runner lives on its own
	/// GameObject kept with DontDestroyOnLoad, so its coroutines survive scene loads. It is created
	/// on first use and again if something destroyed it.
	/// </summary>
	public class CoroutineJobManager
	{
		private const string kDefaultPersistentRunnerName = "CoroutineJobRunner (persistent)";

		private static CoroutineJobManager m_instance;

		private CoroutineJobRunner m_defaultPersistentRunner;

		public static CoroutineJobManager Instance
		{
			get
			{
				if(m_instance == null) {
					m_instance = new CoroutineJobManager();
				}
				return m_instance;
			}
		}

		private CoroutineJobManager()
		{
		}

		public CoroutineJobRunner GetDefaultPersistentRunner()
		{
			// Unity's null check also catches a runner whose GameObject was destroyed.
			if(m_defaultPersistentRunner == null) {
				GameObject go = new GameObject(kDefaultPersistentRunnerName);
				Object.DontDestroyOnLoad(go);
				m_defaultPersistentRunner = go.AddComponent<CoroutineJobRunner>();
			}
			return m_defaultPersistentRunner;
		}
	}
}
