// Stand-in for UIParticleSystem of the Unity UI Extensions package (a particle system drawn inside a uGUI
// canvas). A stand-in: it plays and stops the ParticleSystem beside it and draws nothing.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ParticleSystem))]
public class UIParticleSystem : MaskableGraphic
{
	public void Play()
	{
		GetComponent<ParticleSystem>().Play();
	}

	public void Stop()
	{
		GetComponent<ParticleSystem>().Stop();
	}
}
