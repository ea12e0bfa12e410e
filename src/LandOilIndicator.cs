/*
 * Manages the oil sprites that are children of one land tile. It picks their sprite from the oil
 * level and bobs them up and down with DOTween. It fades them out when FadeOutOils is called and
 * back in once the player is on a different grid cell, and deletes them when the oil runs out.
 * childOils is filled once in Start. The two fade coroutines share oilAlphaCoroutine and
 * isVisible, so a new fade stops the running one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LandOilIndicator : MonoBehaviour
{
    //indicator의 oil
    GameObject[] childOils;
    private Coroutine oilAlphaCoroutine = null;
    private bool isVisible = true;
    public void SetOilLevel(int num)
    {
        // A negative level marks special oil and also shrinks the sprites to 0.8. Both -3 and 3
        // load "Oils/2", so sprite names are zero-based.
        if (num < 0)
        {
            num = -num; num--;

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Oils/" + num.ToString());
                transform.GetChild(i).localScale = new Vector2(0.8f, 0.8f);
            }
        }
        else
        {
            num--;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Oils/" + num.ToString());
            }
        }
    }
    public void DestroyOilTile()
    {
        // The coroutines that read childOils stop first. The empty array then keeps later fades
        // away from the destroyed children.
        StopAllCoroutines();
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        childOils = new GameObject[0];
    }

    private void Start()
    {
        // Children are captured only here, so any child added later is neither bobbed nor faded.
        childOils = new GameObject[transform.childCount];
        for (int i = 0; i < childOils.Length; i++)
        {
            childOils[i] = transform.GetChild(i).gameObject;
        }
        StartCoroutine(OilAnimationCoroutine());
    }
    private void Update()
    {
        Vector2 position = GameObject.Find("player").GetComponent<PlayerMoveManager>().GetPosition();
        position.x += 0.5f;
        position.y += 0.5f;
        Vector2 myPosition = transform.position;
        myPosition.y += 0.1f;
        // This tile's y is shifted by 0.1 and divided by 0.72 before being compared with the
        // player's position. Both sides then get +0.5, so the int cast rounds non-negative values
        // to the nearest cell, for example 2.6 becomes 3.1 and then 3.
        myPosition.y /= 0.72f;
        myPosition.x += 0.5f;
        myPosition.y += 0.5f;
        if (isVisible == false)
        {
            if (((int)myPosition.x != (int)position.x || (int)myPosition.y != (int)position.y))
            {
                FadeInOils();
            }
        }
    }
    public void FadeOutOils()//player와 현재위치가 겹칠때
    {
        // While already hidden, repeat calls do nothing. A running fade-in is stopped before the
        // fade-out starts.
        if (isVisible)
        {
            if (oilAlphaCoroutine != null)
            {
                StopCoroutine(oilAlphaCoroutine);
            }
            oilAlphaCoroutine = StartCoroutine(OilAlphaDownCoroutine());
        }
    }
    public void FadeInOils()
    {
        if (!isVisible)
        {
            if (oilAlphaCoroutine != null)
            {
                StopCoroutine(oilAlphaCoroutine);
            }
            oilAlphaCoroutine = StartCoroutine(OilAlphaUpCoroutine());
        }
    }
    IEnumerator OilAlphaDownCoroutine()
    {
        // isVisible flips when the fade starts, so Update can begin a fade-in during a fade-out if
        // the player has already moved away.
        isVisible = false;
        // Ten frames step alpha through 1.0, 0.9 and down to 0.1, and the loop after sets 0. The
        // fade-in uses 30 frames, so it is three times slower.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < childOils.Length; j++)
            {
                if (childOils[j].GetComponent<SpriteRenderer>() != null)
                {
                    childOils[j].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1 - (i / 10.0f));
                }
            }
            yield return null;
        }
        for (int j = 0; j < childOils.Length; j++)
        {
            if (childOils[j].GetComponent<SpriteRenderer>() != null)
            {
                childOils[j].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }
        }
        oilAlphaCoroutine = null;
    }
    IEnumerator OilAlphaUpCoroutine()
    {
        isVisible = true;
        for (int i = 0; i < 30; i++)
        {
            for (int j = 0; j < childOils.Length; j++)
            {
                if (childOils[j].GetComponent<SpriteRenderer>() != null)
                {
                    childOils[j].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, i / 30.0f);
                }
            }
            yield return null;
        }
        for (int j = 0; j < childOils.Length; j++)
        {
            if (childOils[j].GetComponent<SpriteRenderer>() != null)
            {
                childOils[j].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            }
        }
        oilAlphaCoroutine = null;
    }

    IEnumerator OilAnimationCoroutine()
    {
        for (int i = 0; i < childOils.Length; i++)
        {
            // The first tween lifts the sprites by 0.1. The loop then alternates -0.2 and +0.2
            // each second, so they swing between 0.1 below and 0.1 above their start.
            childOils[i].transform.DOMoveY(childOils[i].transform.position.y + 0.1f, 1f);
        }
        yield return new WaitForSeconds(1f);
        while (true)
        {
            for (int i = 0; i < childOils.Length; i++)
            {
                childOils[i].transform.DOMoveY(childOils[i].transform.position.y - 0.2f, 1f);
            }
            yield return new WaitForSeconds(1f);
            for (int i = 0; i < childOils.Length; i++)
            {
                childOils[i].transform.DOMoveY(childOils[i].transform.position.y + 0.2f, 1f);
            }
            yield return new WaitForSeconds(1f);
        }
    }

}
