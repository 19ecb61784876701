using UnityEngine;

/// <summary>
/// The target placed in the scene for a challenge (the touchdown mark of the hit-point
/// challenge). The last one to wake is the one the challenge steps find through instance.
/// </summary>
public class ChallengerObjectTarget : MonoBehaviour
{
	public static ChallengerObjectTarget instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
