/*
 * Shows a pooled oil sprite at full opacity each time it is enabled and holds it for half a
 * second. It then fades it to zero over 30 frames and returns it to the pool, or destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OilEffectScript : MonoBehaviour
{

    private void OnEnable()
    {
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        StartCoroutine(OilEffectCoroutine());
    }

    IEnumerator OilEffectCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < 30; i++)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, (29-i) / 30f);
            yield return null;
        }
        if (!ObjectPooler.instance.ReturnThePrefab(this.gameObject))
        {
            Destroy(this.gameObject);
        }
    }
}
