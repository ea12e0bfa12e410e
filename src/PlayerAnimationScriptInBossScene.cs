/*
 * Controls one duelling character's animation and effects: walking, drilling and per-tap indices
 * on its AdvancedAnimator, one drilling particle per tap, and a fire effect. BossManagerScript
 * shows the fire on the leader and hides it on the one behind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerAnimationScriptInBossScene : MonoBehaviour
{


    private AdvancedAnimator anim;

    private Coroutine animationCoroutine = null;

    public bool canTouch = false;

    public GameObject drillingParticle;
    public GameObject fireParticle;

    public ObscuredULong power = 0;

    public bool isFIring = false;

    public bool isPlayer = false;

    private Coroutine drillingCoroutine;

    public float touchCount = 14;

    private void Start()
    {
        anim = GetComponent<AdvancedAnimator>();
        power = (ulong)PlayerData.drilLevel + (ulong)PlayerData.earnLevel;
    }

    public void ShowFire()
    {
        // isFIring turns repeated calls from BossManagerScript's Update into no-ops. DOComplete
        // snaps any running fire tween to its end so the new one doesn't fight it.
        if (!isFIring)
        {
            fireParticle.transform.DOComplete();
            fireParticle.transform.DOScale(3, 1).SetEase(Ease.OutElastic);
            isFIring = true;
        }
    }

    public void HideFire()
    {
        if (isFIring)
        {
            fireParticle.transform.DOComplete();
            fireParticle.transform.DOScale(0, 1).SetEase(Ease.OutQuart);
            isFIring = false;
        }
    }

    public void SetWalkingMode()
    {
        anim.SetIndex(4);
        anim.SetPlayPart(4, 7);
    }

    public void SetIdleMode()
    {
        anim.SetIndex(0);
        anim.SetPlayPart(0, 1);
    }

    public void SetDrilingMode()
    {
        anim.imageSpeed = 0;
        anim.SetIndex(2);
    }

    public void DrilAnimation()
    {
        // Each tap sets index 3, and BackAnimation sets index 2 again on the next frame. Any
        // earlier pending return is stopped first, so only one is tracked.
        anim.SetIndex(3);
        drillingParticle.GetComponent<ParticleSystem>().Emit(1);
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
        animationCoroutine = StartCoroutine(BackAnimation());
    }

    IEnumerator BackAnimation()
    {
        yield return null;
        anim.SetIndex(2);
        animationCoroutine = null;
    }
}
