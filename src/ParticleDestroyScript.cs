/*
 * Destroys its own GameObject once duration seconds have passed since Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleDestroyScript : MonoBehaviour
{
    public float duration;
    
    private void Start()
    {
        StartCoroutine(DestroyCoroutine());
    }

    IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(duration);
        Destroy(this.gameObject);
    }
}
