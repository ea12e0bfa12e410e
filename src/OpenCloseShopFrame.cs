/*
 * Opens and closes the shop canvas, locking mode changes, player movement and touch while it is
 * open and releasing them on close.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OpenCloseShopFrame : MonoBehaviour
{
    public GameObject ShopCanvas;
    public void Start()
    {
        // Outside stage 0 the frame is shown at full scale; at stage 0 it keeps its scene scale.
        if (PlayerData.currentStage != 0)
            transform.localScale = new Vector2(1f, 1f);
    }

    public void OpenFrame(BaseEventData ev)
    {
        GameObject.Find("buttonBase").GetComponent<ChangeModeUi>().ChangeWalkMode(null);
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        ShopCanvas.SetActive(true);
    }

    /// <summary>
    /// Takes BaseEventData so that an EventTrigger can call it; the parameterless overload below
    /// does the same for plain callbacks.
    /// </summary>
    public void CloseFrame(BaseEventData ev)
    {
        ChangeModeUi.canChange = true;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;
        TouchManager.canTouch = true;
        ShopCanvas.SetActive(false);
    }

    public void CloseFrame()
    {
        ChangeModeUi.canChange = true;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;
        TouchManager.canTouch = true;
        ShopCanvas.SetActive(false);
    }

}
