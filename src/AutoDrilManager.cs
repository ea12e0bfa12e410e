/*
 * Drills repeatedly in a coroutine by calling TouchManager.Dril drilCount times per round, with a
 * wait between rounds that upgrades shorten.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AutoDrilManager : MonoBehaviour
{
    Vector2 playerGridPos;
    Coroutine drilingCoroutine;

    float baseDuration = 0.83f;

    int drilCount = 1;
    /// <summary>
    /// Starting from 0.83, each upgrade takes 0.0025 off, so about 332 upgrades reach zero and
    /// rounds then run every frame. Near -0.17, drilCount rises and the wait restarts at zero.
    /// </summary>
    public void UpgradeMinusDuration()
    {
        baseDuration -= 0.0025f;
        if (baseDuration <= -0.17f)
        {
            drilCount++;
            baseDuration = 0f;
        }
    }

    /// <summary>
    /// The handle keeps only the newest coroutine, so pair each call with StopDrilling.
    /// </summary>
    public void StartDrilling()
    {
        playerGridPos = GetComponent<PlayerMoveManager>().currentPos;
        drilingCoroutine = StartCoroutine(AutoDrillingCoroutine());
    }

    public void StopDrilling()
    {
        if (drilingCoroutine != null)
            StopCoroutine(drilingCoroutine);
    }

    IEnumerator AutoDrillingCoroutine()
    {
        while (true)
        {
            for (int i = 0; i < drilCount; i++)
            {
                GetComponent<TouchManager>().Dril();
            }
            
            if (baseDuration > 0f)
            {
                yield return new WaitForSeconds(baseDuration);
            }
            else
            {
                yield return null;
            }
        }
    }
}
