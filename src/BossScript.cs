/*
 * Drives the rival's drilling. Once started, a loop adds power to bossOil on the camera's
 * BossManagerScript at a random pace, and Update speeds that pace up while the player leads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossScript : MonoBehaviour
{

    public int power;

    private Coroutine drillingCoroutine;

    public float touchCount = 8;

    private void Start()
    {
        // For example, stage 3 gives 60 oil per tap.
        power = PlayerData.currentStage * 20;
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
            // Waits 1/r seconds, with r drawn from touchCount to touchCount+3. That gives 8–11
            // taps a second normally and 11–14 while behind; r = 10 gives 0.1 s.
            yield return new WaitForSeconds((1.0f)/UnityEngine.Random.Range(touchCount, touchCount+3));
        }
    }

    private void Update()
    {
        if ((ulong)Camera.main.GetComponent<BossManagerScript>().playerOil > (ulong)Camera.main.GetComponent<BossManagerScript>().bossOil)
        {
            touchCount = 11.0f;
        }
        else
        {
            touchCount = 8.0f;
        }
    }

    private void Dril()
    {
        Camera.main.GetComponent<BossManagerScript>().bossOil += (ulong)power;
        this.GetComponent<PlayerAnimationScriptInBossScene>().DrilAnimation();
    }

}
