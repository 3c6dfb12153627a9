/*
 * Keeps reusable copies of one prefab, creating pooledAmount inactive instances in Awake. An
 * object counts as free while inactive in the hierarchy, so callers take one, activate it, and
 * return it by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour {
    public GameObject pooledObject;
    private List<GameObject> pooledObjects;
    public List<GameObject> Pooler { get { return pooledObjects;} }
    public int pooledAmount = 10;
    public bool willGrow = true;

    private void Awake () {
        BuildPooler ();
    }
        
    private void BuildPooler () {
        pooledObjects = new List<GameObject> ();
        for (int i = 0; i < pooledAmount; i++) {
            GameObject obj = Instantiate (pooledObject);
            obj.SetActive (false);
            pooledObjects.Add (obj);
        }
    }

    /// <summary>
    /// Returns the first inactive entry in list order, stops with null at a destroyed entry, and
    /// otherwise creates a new instance only when willGrow is set; with 10 active objects, the call
    /// adds an eleventh.
    /// </summary>
    public GameObject GetPooledObject () {
        for (int i = 0; i < pooledObjects.Count; i++) {
            if (pooledObjects [i] == null) {
                Debug.Log ("object trong pool bi null");
                return null;
            }
            if (!pooledObjects [i].activeInHierarchy) {
                return pooledObjects [i];
            }
        }

        if (willGrow) {
            GameObject obj = Instantiate (pooledObject);
            pooledObjects.Add (obj);
            return obj;
        }
        return null;
    }

}
