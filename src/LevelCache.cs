/*
 * Hands out objects already placed in the scene, found in cachedObjects by exact name, and loads a
 * prefab from Resources when no free match exists. GetInstance and GetPreInstalledControls claim a
 * match by adding it to usedObjects, so no later lookup returns it again. GetCopy instead clones
 * an unclaimed match and leaves it free. FlushCache destroys every cached object not yet claimed,
 * so claims must be made before it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelCache : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several LevelCache components wake, the last one to do so is the one
    /// reachable here.
    /// </summary>
    public static LevelCache instance;

    public GameObject[] cachedObjects;

    /// <summary>
    /// Claimed cached objects; lookups skip anything listed here, and FlushCache spares it.
    /// </summary>
    private List<GameObject> usedObjects = new List<GameObject>();

    private void Awake()
    {
        LevelCache.instance = this;
    }

    public GameObject GetInstance(string shortName, string resourcePath)
    {
        return this.GetInstance(shortName, resourcePath, Vector3.zero, Quaternion.identity);
    }

    public void FlushCache()
    {
        string text = string.Empty;
        foreach (GameObject gameObject in this.usedObjects)
        {
            string text2 = text;
            text = string.Concat(new string[]
            {
                text2,
                "\nUsed:",
                gameObject.gameObject.name
            });
        }
        Debug.Log("BEGIN FLUSH CACHE:" + text);
        GameObject[] array = this.cachedObjects;
        for (int i = 0; i < array.Length; i++)
        {
            GameObject gameObject2 = array[i];
            // Unclaimed entries are destroyed but stay in the array; the null checks in the
            // lookups skip them once Unity treats them as destroyed.
            if (gameObject2 != null && this.usedObjects.IndexOf(gameObject2) == -1)
            {
                UnityEngine.Object.Destroy(gameObject2);
            }
        }
        Debug.Log("END FLUSH CACHE");
    }

    public GameObject GetInstance(string shortName, string resourcePath, Vector3 position, Quaternion rotation)
    {
        foreach (GameObject gameObject in this.cachedObjects)
        {
            // The first unclaimed match wins, so duplicates sharing a name are handed out in array
            // order: with two objects named Tree, the first two calls return them in turn and the
            // third loads from resourcePath.
            if (gameObject != null && this.usedObjects.IndexOf(gameObject) == -1 && gameObject.name.Equals(shortName))
            {
                this.usedObjects.Add(gameObject);
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;
                return gameObject;
            }
        }
        // An object loaded here is a fresh instance and is not added to usedObjects; a missing
        // resource gives null.
        UnityEngine.Object @object = Resources.Load(resourcePath);
        if (@object != null)
        {
            return (GameObject)UnityEngine.Object.Instantiate(@object, position, rotation);
        }
        return null;
    }

    public GameObject GetCopy(string shortName, string resourcePath)
    {
        return this.GetCopy(shortName, resourcePath, Vector3.zero, Quaternion.identity);
    }

    public GameObject GetCopy(string shortName, string resourcePath, Vector3 position, Quaternion rotation)
    {
        foreach (GameObject gameObject in this.cachedObjects)
        {
            if (gameObject != null && gameObject.name.Equals(shortName) && this.usedObjects.IndexOf(gameObject) == -1)
            {
                // The cached original is moved to the requested pose as well, not only the clone.
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;
                return UnityEngine.Object.Instantiate<GameObject>(gameObject, position, rotation);
            }
        }
        UnityEngine.Object @object = Resources.Load(resourcePath);
        if (@object == null)
        {
            Debug.LogError("resourcePath:" + resourcePath + " Non trovato!");
        }
        return (GameObject)UnityEngine.Object.Instantiate(@object, position, rotation);
    }

    public GameObject GetPreInstalledControls(string shortName)
    {
        foreach (GameObject gameObject in this.cachedObjects)
        {
            if (gameObject != null && gameObject.name.Equals(shortName) && this.usedObjects.IndexOf(gameObject) == -1)
            {
                this.usedObjects.Add(gameObject);
                return gameObject;
            }
        }
        return null;
    }
}
