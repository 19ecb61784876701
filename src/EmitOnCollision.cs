/*
 * Spawns collision particles. It plays an attached particle system on hard hits and emits one
 * spark or dust particle per contact point. Quality settings cap how much it emits.
 */
using UnityEngine;

public class EmitOnCollision : MonoBehaviour {
	public EllipsoidParticleEmitter dust;
	public EllipsoidParticleEmitter sparks;
	private Vector3 originalPosition;
	private ParticleSystem psystem;

	private float maxParticle;

	void Awake(){
		psystem = GetComponent<ParticleSystem> ();

		// The cap is the quality particle level times 50, read once in Awake.
		maxParticle = QualityController.Instance.Quality.CurrentQualityLevel.ParticleLevel * 50;
	}

	void OnCollisionStay(Collision collision) {
		// Touching contacts are handled exactly like new hits, so particles keep coming while the
		// bodies stay in contact.
		OnCollisionEnter (collision);
	}
	void OnCollisionEnter(Collision collision) {
		// Only collisions with objects on layer 15 produce effects.
		if (collision.gameObject.layer!=15)
			return;
		
		float speed=collision.relativeVelocity.magnitude;
		if (speed>60f && psystem)
			psystem.Play();

		// Existing particles are counted as the larger of the two emitters' live particle arrays.
		int particleCount=Mathf.Max(dust.particles.Length,sparks.particles.Length);
		if (
			QualityController.Instance.Quality.CurrentQualityLevel.ParticleLevel>0 &&
			speed>2f &&
			particleCount<maxParticle
		) {			
			// At most ParticleLevel contacts are used. For example, a level of 2 with 5 contacts
			// emits 2 particles.
			for (int i=0;i<Mathf.Min(collision.contacts.Length, QualityController.Instance.Quality.CurrentQualityLevel.ParticleLevel);i++) {
				ContactPoint contact = collision.contacts [i];

				if (contact.thisCollider.name.Contains ("Pad")) {
					sparks.transform.position = contact.point;
					sparks.Emit (1);
				} else {
					dust.transform.position = contact.point;
					// Dust size is the impact speed times 1.15, or 0.25 during replay, clamped to
					// 5–20 and then scaled by the particle level. For example, speed 10 gives
					// 11.5, while the same hit in replay gives 2.5, which is raised to 5.
					dust.maxSize = Mathf.Clamp (speed * (Master.Replay ? 0.25f : 1.15f), 5f, 20f) * QualityController.Instance.Quality.CurrentQualityLevel.ParticleLevel;
					dust.Emit (1);
				}
				particleCount++;
			}
		}
	}
}
