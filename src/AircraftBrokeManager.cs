/*
 * Records each direct child's local position and Euler angles once in Awake, so that Reset can put
 * a model that has broken apart back together. Reset restores those poses, clears and stops the
 * child particle systems, and turns physics back on for the collected rigidbodies. OffRigidBody
 * does the opposite and freezes them.
 */
using UnityEngine;

public class AircraftBrokeManager : MonoBehaviour
{
    Vector3[] positions, rotations;
    Rigidbody[] rigids;
    /// <summary>
    /// Set in Awake. Reset returns early until then, because before Awake the pose arrays are still
    /// null.
    /// </summary>
    bool awaked = false;

    void Awake()
    {
        awaked = true;
        positions = new Vector3[transform.childCount];
        rotations = new Vector3[transform.childCount];
        // Collects rigidbodies at any depth, not only direct children, so its length need not
        // match the pose arrays.
        rigids = this.transform.GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            positions[i] = t.localPosition;
            rotations[i] = t.localEulerAngles;
        }
    }

    public void OffRigidBody()
    {
        if (rigids == null) return;
        foreach(Rigidbody rigid in rigids)
        {
            rigid.isKinematic = true;
            rigid.detectCollisions = false;
        }
    }

    public void Reset()
    {
        if (!awaked) return;
        // Reset assumes the same children as in Awake, because the arrays were sized by the child
        // count at that time.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            t.localPosition = positions[i];
            t.localEulerAngles = rotations[i];
            Transform emitter = t.Find("emitter");
            if (emitter != null)
            {
                // The child named "emitter" and the child itself may each carry a particle system.
                // Both are cleared, including sub-emitters, and stopped, so no leftover particles
                // survive the reset.
                emitter.GetComponent<ParticleSystem>().Clear(true);
                emitter.GetComponent<ParticleSystem>().Stop();
            }
            if (t.GetComponent<ParticleSystem>())
            {
                 t.GetComponent<ParticleSystem>().Clear(true);
                 t.GetComponent<ParticleSystem>().Stop();
            }

        }
        // Rigidbodies become dynamic and collide again, which undoes OffRigidBody.
        foreach (Rigidbody rigid in rigids)
        {
            rigid.isKinematic = false;
            rigid.detectCollisions = true;
        }

    }

}
