/*
 * Keeps one stack of inactive spare objects per prefab, keyed by the clone name with its "(Clone)"
 * suffix cut off. Start fills each stack with one copy parked under a "poolingObjectGroup" object.
 * Instantiate(string) pops a spare or builds a new copy. ReturnThePrefab deactivates an object it
 * handed out and pushes it back onto its stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{

    public static ObjectPooler instance;

    public Dictionary<string,Stack<GameObject>> prefabsList;

    public GameObject[] poolingPrefab;

    public List<GameObject> pooledObjects;

    // Start is called before the first frame update
    public void Start()
    {
        // The first ObjectPooler whose Start runs sets the shared instance; any later one destroys
        // its own GameObject.
        if (instance == null)
        {
            instance = this;
            if (GameObject.Find("poolingObjectGroup") == null)
            {
                GameObject poolingGroupObject = new GameObject();
                poolingGroupObject.name = "poolingObjectGroup";
            }
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        prefabsList = new Dictionary<string, Stack<GameObject>>();

        for (int i = 0; i < poolingPrefab.Length; i++) 
        {
            Stack<GameObject> addedStack = new Stack<GameObject>();
            GameObject prefab = Instantiate(poolingPrefab[i]);
            prefab.transform.SetParent(GameObject.Find("poolingObjectGroup").transform);
            addedStack.Push(prefab);
            string objectName = prefab.name;
            // Unity names copies "Name(Clone)", so cutting from the last "(" leaves "Name". Two
            // prefabs with the same name would make Add throw.
            objectName = objectName.Remove(objectName.LastIndexOf("("));
            prefabsList.Add(objectName, addedStack);
            prefab.SetActive(false);
        }
    }

    //객체를 꺼낼 때
    public GameObject Instantiate(string objectName)
    {
        prefabsList.TryGetValue(objectName, out Stack<GameObject> addedStack);
        if (addedStack.Count>0)
        {
            GameObject child = addedStack.Pop();
            child.transform.parent = null;
            child.SetActive(true);
            // Every object handed out, whether pooled or new, is recorded here so ReturnThePrefab
            // will take it back.
            pooledObjects.Add(child);
            return child;
        }
        // When the stack is empty, a fresh copy of the prefab with exactly this name is made; the
        // method returns null if no prefab matches.
        for (int i = 0; i < poolingPrefab.Length; i++)
        {
            if (poolingPrefab[i].gameObject.name == objectName)
            {
                GameObject child = Instantiate(poolingPrefab[i]);
                pooledObjects.Add(child);
                return child;
            }
        }
        return null;
    }

    //객체를 반환할 때
    public bool ReturnThePrefab(GameObject prefab)
    {
        foreach(GameObject eachOne in pooledObjects)
        {
            if(eachOne == prefab)
            {
                prefab.transform.SetParent(GameObject.Find("poolingObjectGroup").transform);
                prefab.SetActive(false);
                Stack<GameObject> addedStack;
                string objectName = prefab.name;
                objectName = objectName.Remove(objectName.LastIndexOf("("));
                prefabsList.TryGetValue(objectName, out addedStack);
                addedStack.Push(prefab);
                return true;
            }
        }
        return false;
    }
}
