/*
 * Animates a pooled money pop-up. It drifts up with a random sideways lean, holds for a quarter
 * second and fades over 15 frames. It then calls EarnMoneyEffectManager and goes back to the pool,
 * or is destroyed if the pool never issued it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EarnMoneyEffectScript : MonoBehaviour
{
    private float xRand = 0;

    private void OnEnable()
    {
        GetComponent<Text>().color = new Color(1, 1, 1, 1);
        StartCoroutine(DestroyCoroutine());
        xRand = UnityEngine.Random.Range(-0.02f, 0.02f);
    }

    private void Update()
    {
        this.transform.position = this.transform.position + new Vector3(xRand, 0.05f, 0);
    }

    IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(0.25f);
        for(int i = 0; i <15; i++)
        {
            GetComponent<Text>().color = new Color(1, 1, 1, 1-i/15.0f);
            yield return null;
        }
        EarnMoneyEffectManager.instance.DequeueObjects();
        if (!ObjectPooler.instance.ReturnThePrefab(this.gameObject))
        {
            Destroy(this.gameObject);
        }
    }

}
