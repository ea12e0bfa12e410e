/*
 * Each frame, while canTouch is set and ChangeModeUi.isDrilling is true, drills the tile under the
 * player. Dril rounds the player's position to grid indices and applies PlayerData.drilLevel to
 * that tile's LandScript. It then scales the HP bar fill to the fraction the tile returns.
 * canTouch is static and is reset to true on each scene load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class TouchManager : MonoBehaviour
{
    public GameObject player;
    public GameObject landHpBar;
    public GameObject oilCountMask;
    public GameObject oilCountObject;
    public GameObject oilEffect;
    public GameObject destinationMarker;
    public GameObject drilingParticle;
    public Vector2 currentPosition;
    public static TouchManager instance;

    Coroutine isClicked;

    public static bool canTouch = true;

    private void OnLevelWasLoaded(int level)
    {
        canTouch = true;
    }

    private void Awake()
    {
        player = GameObject.Find("player");

        // The field is replaced by the spawned copy, so HideDestinationMarker scales the scene
        // instance rather than the prefab.
        destinationMarker = GameObject.Instantiate(destinationMarker);
        destinationMarker.transform.localScale = new Vector2(0, 0);

        instance = this;
    }

    public void HideDestinationMarker()
    {
        destinationMarker.transform.localScale = new Vector2(0, 0);
    }

    void Update()
    {
        if (!canTouch) return;

        if(ChangeModeUi.isDrilling)
        {
            Dril();
        }
    }

    IEnumerator CursorClick()
    {
        yield return new WaitForSeconds(0.2f);
        isClicked = null;
    }

    public void Dril()
    {
        currentPosition = GameObject.Find("player").GetComponent<PlayerMoveManager>().currentPos;
        // Rounding picks the nearest cell; for example, position (2.4, 5.6) reads mapArray[2, 6].
        int real_x = Mathf.RoundToInt(currentPosition.x);
        int real_y = Mathf.RoundToInt(currentPosition.y);

        drilingParticle.GetComponent<ParticleSystem>().Emit(1);

        float currentHpPercent = LandManager.mapArray[real_x, real_y].GetComponent<LandScript>().Dril(PlayerData.drilLevel);

        // A negative fraction is clamped to 0 so the fill's x scale never turns negative and
        // mirrors the bar.
        if (currentHpPercent < 0) currentHpPercent = 0;
        landHpBar.transform.GetChild(0).localScale = new Vector3(currentHpPercent, 1, 1);
    }
}
