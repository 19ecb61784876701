/*
 * Spins a Transform every frame while the component is enabled; Awake enables it only when
 * m_autoStart is set.
 */
using UnityEngine;

public class RotationAnimation : MonoBehaviour
{
   public Vector3 m_rotatingSpeed = default;
   public bool m_autoStart = default;
   private Transform m_transform = default;




   private void Awake()
   {
      enabled = m_autoStart;
      m_transform = transform;
   }




   public void StartAnimation()
   {
      enabled = true;
   }




   public void StopAnimation()
   {
      transform.rotation = Quaternion.Euler(Vector3.zero);
      enabled = false;
   }




   private void Update()
   {
      // The rotation is in degrees per frame, not per second: (0,0,2) at 60 fps turns 120 degrees
      // a second.
      m_transform.Rotate(m_rotatingSpeed.x, m_rotatingSpeed.y, m_rotatingSpeed.z);
   }
}
