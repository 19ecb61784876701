/*
 * Turns a particle system on at animation start and off at stop, and ignores progress, inversion
 * and the reset flag.
 */
using UnityEngine;

public class ParticlesAnimator : UIMonoAnimator
{
   [SerializeField] private ParticleSystem m_particleSystem = default;




   protected override void OnAnimationStart()
   {
      // The emission module is a handle into the system, so setting enabled on this local variable
      // takes effect.
      var emmittion = m_particleSystem.emission;
      emmittion.enabled = true;
      m_particleSystem.Play();
   }




   protected override void OnAnimationStop(bool resetToBeginning)
   {
      var emmittion = m_particleSystem.emission;
      emmittion.enabled = false;
      m_particleSystem.Stop();
   }




   protected override void OnAnimationUpdate(float normalizedProgress)
   {
   }




   protected override void OnAnimationInvert()
   {
   }
}
