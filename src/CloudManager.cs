/*
 * Spawns cloud prefabs under the object named "CloudCanvas". Start scatters a few across the
 * canvas at once, and a coroutine keeps adding one at the left side every 20 to 30 seconds for as
 * long as this component runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudManager : MonoBehaviour
{
	public GameObject cloudPrefab;
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(CreateCloudCoroutine());
        // The bound is re-rolled on every check, and the integer Random.Range excludes its
        // maximum, so each test compares against 3 or 4.
        for (int i = 0; i < Random.Range(3, 5); i++)
        {
            GameObject cloud = Instantiate(cloudPrefab, new Vector3(-9, 0, 10f), Quaternion.identity);
            cloud.transform.SetParent(GameObject.Find("CloudCanvas").transform);
            cloud.transform.localPosition = new Vector3(Random.Range(-1500, 1500), Random.Range(-500f, 500f), 10);
        }
	}
    IEnumerator CreateCloudCoroutine()
    {
        while (true)
        {
            GameObject cloud = Instantiate(cloudPrefab, new Vector3(-9, 0, 10f), Quaternion.identity);
            cloud.transform.SetParent(GameObject.Find("CloudCanvas").transform);
            // New clouds start left of the scattered range (x from -1500 to 1500), so they drift
            // in from the left.
            cloud.transform.localPosition = new Vector3(-1600, Random.Range(-500, 500f), 10f);
            yield return new WaitForSeconds(Random.Range(20f, 30f));
        }
    }
}
