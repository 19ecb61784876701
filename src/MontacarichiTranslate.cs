using UnityEngine;

public class MontacarichiTranslate : MonoBehaviour
{
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Moves 0.09 units along local -X every frame, so speed follows frame rate.
		gameObject.transform.Translate(new Vector3(-0.09f, 0, 0));
	}
}
