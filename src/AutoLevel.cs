/*
 * Snaps the object's height to the first surface on layer 15 found straight below it, keeping x
 * and z, once 0.2 seconds after start and again three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoLevel : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        // Starting at y 10000 with length 20000, the ray covers heights from 10000 down to -10000.
        Ray ray = new Ray(new Vector3(transform.position.x, 10000, transform.position.z), Vector3.down);
        int layermask = 1 << 15;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 20000, layermask))
        {
            // Mathf.Max keeps the height at or above zero; a hit at y -3 places the object at y 0.
            transform.position = new Vector3(transform.position.x, Mathf.Max(0, hit.point.y), transform.position.z);
        }


        yield return new WaitForSeconds(3);
        ray = new Ray(new Vector3(transform.position.x, 10000, transform.position.z), Vector3.down);

        if (Physics.Raycast(ray, out hit, 20000, layermask))
        {
            transform.position = new Vector3(transform.position.x, Mathf.Max(0, hit.point.y), transform.position.z);
        }
    }

    
}
