/*
 * Drives the player's automatic drilling once the countdown ends. Each tap adds power (drilLevel
 * plus earnLevel) to playerOil on the camera's BossManagerScript and plays the tap animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class PlayerScript : MonoBehaviour
{

    private Coroutine drillingCoroutine;

    public ulong power;

    public float touchCount = 11;

    private void Start()
    {
        power = (ulong)PlayerData.drilLevel + (ulong)PlayerData.earnLevel;
    }

    public void StartDrilling()
    {
        drillingCoroutine = StartCoroutine(DrillingCoroutine());
    }

    public void StopDrilling()
    {
        StopCoroutine(drillingCoroutine);
    }

    IEnumerator DrillingCoroutine()
    {
        while (true)
        {
            Dril();
            // The fixed touchCount of 11 gives 11–14 taps a second; at 12 that is about 0.08 s
            // between taps.
            yield return new WaitForSeconds((1.0f) / UnityEngine.Random.Range(touchCount, touchCount + 3));
        }
    }

    private void Dril()
    {
        Camera.main.GetComponent<BossManagerScript>().playerOil += power;
        this.GetComponent<PlayerAnimationScriptInBossScene>().DrilAnimation();
    }
}
