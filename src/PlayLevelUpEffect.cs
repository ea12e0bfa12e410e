/*
 * Plays level-up feedback. CallLevelUpEffect and CallLevelUpEffect2 each flash their own sprite at
 * 0.8 alpha and fade it out, and both also flash levelUpText. Each fade runs in a coroutine whose
 * handle is kept, so a new call stops the running fade before starting a fresh one, rather than
 * letting two coroutines write the same alpha. Each coroutine clears its handle when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayLevelUpEffect : MonoBehaviour
{
    public GameObject levelUpEffect;

    public GameObject levelUpEffect2;

    public GameObject levelUpText;

    private Coroutine levelUpTextManageCoroutine;
    private Coroutine levelUpEffectCoroutine;
    private Coroutine levelUpEffect2Coroutine;

    public void CallLevelUpEffect()
    {
        Color col = levelUpEffect.GetComponent<SpriteRenderer>().color;
        // Only alpha is changed, so the sprite keeps its tint.
        col.a = 0.8f;
        levelUpEffect.GetComponent<SpriteRenderer>().color = col;
        if (levelUpTextManageCoroutine != null)
        {
            StopCoroutine(levelUpTextManageCoroutine);
        }
        levelUpTextManageCoroutine = StartCoroutine(CallLevelUpTextCoroutine());

        if(levelUpEffectCoroutine != null)
        {
            StopCoroutine(levelUpEffectCoroutine);
        }
        levelUpEffectCoroutine = StartCoroutine(AlphaDownCoroutine1());
    }

    public void CallLevelUpEffect2()
    {
        Color col = levelUpEffect2.GetComponent<SpriteRenderer>().color;
        col.a = 0.8f;
        levelUpEffect2.GetComponent<SpriteRenderer>().color = col;
        levelUpEffect2.GetComponent<SpriteRenderer>().color = col;
        if (levelUpEffect2Coroutine != null)
        {
            StopCoroutine(levelUpEffect2Coroutine);
        }
        // Both calls share the text fade, so either one restarts it.
        if (levelUpTextManageCoroutine != null)
        {
            StopCoroutine(levelUpTextManageCoroutine);
        }
        levelUpTextManageCoroutine = StartCoroutine(CallLevelUpTextCoroutine());
        levelUpEffect2Coroutine = StartCoroutine(AlphaDownCoroutine2());
    }

    IEnumerator AlphaDownCoroutine1()
    {
        Color tempCol = levelUpEffect.GetComponent<SpriteRenderer>().color;
        // From 0.8 at 0.05 per frame this takes about 15 frames. Any small remainder left by the
        // last step is cleared by the line after the loop.
        while (tempCol.a > 0.05)
        {
            tempCol.a = tempCol.a - 0.05f;
            levelUpEffect.GetComponent<SpriteRenderer>().color = tempCol;
            yield return null;
        }
        tempCol.a = 0;
        levelUpEffect.GetComponent<SpriteRenderer>().color = tempCol;
        levelUpEffectCoroutine = null;
    }

    IEnumerator AlphaDownCoroutine2()
    {
        Color tempCol2 = levelUpEffect2.GetComponent<SpriteRenderer>().color;
        while (tempCol2.a > 0.05)
        {
            tempCol2.a = tempCol2.a - 0.05f;
            levelUpEffect2.GetComponent<SpriteRenderer>().color = tempCol2;
            yield return null;
        }
        tempCol2.a = 0;
        levelUpEffect2.GetComponent<SpriteRenderer>().color = tempCol2;
        levelUpEffect2Coroutine = null;
    }

    IEnumerator CallLevelUpTextCoroutine()
    {
        // The text restarts at opaque black on every call, then loses 0.125 alpha per frame and
        // reaches 0 after 8 frames.
        levelUpText.GetComponent<Text>().color = new Color(0, 0, 0, 1);
        Color col = levelUpText.GetComponent<Text>().color;
        for (int i = 0; i < 8; i++)
        {
            col.a = col.a - 0.125f;
            levelUpText.GetComponent<Text>().color = col;
            yield return null;
        }
        levelUpText.GetComponent<Text>().color = new Color(0, 0, 0, 0);
        levelUpTextManageCoroutine = null;
    }
}
