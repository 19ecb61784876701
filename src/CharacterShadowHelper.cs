/*
 * Caches the CharacterShadow component from the parent transform at Start, so the object needs a
 * parent.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CharacterShadowHelper : MonoBehaviour {

    private CharacterShadow shadow;

    private void Start() {

        shadow = transform.parent.GetComponent(typeof(CharacterShadow)) as CharacterShadow;

    }

    private void OnPreCull() {

    }
    private void OnPostRender() {

    }
}
