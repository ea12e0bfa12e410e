/*
 * Opens and closes the settings frame, shown only at the base camp, locking mode changes, movement
 * and touch while it is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingButton : MonoBehaviour
{
    public GameObject ShopCanvas;

    private void OnEnable()
    {
        // Checked each time the object is enabled, so visibility follows the current stage.
        if (PlayerData.currentStage == 0)
            transform.localScale = new Vector2(1, 1);
        else
            transform.localScale = new Vector2(0, 0);
    }

    public void OpenFrame(BaseEventData ev)
    {
        // Switches to walk mode first, then locks mode changes so the frame opens over a fixed
        // state.
        GameObject.Find("buttonBase").GetComponent<ChangeModeUi>().ChangeWalkMode(null);

        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        ShopCanvas.SetActive(true);
    }

    /// <summary>
    /// Overload taking BaseEventData, for event triggers.
    /// </summary>
    public void CloseFrame(BaseEventData ev)
    {
        ChangeModeUi.canChange = true;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;
        TouchManager.canTouch = true;
        ShopCanvas.SetActive(false);
    }

    /// <summary>
    /// Parameterless overload, so a plain button can close the frame.
    /// </summary>
    public void CloseFrame()
    {
        ChangeModeUi.canChange = true;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;
        TouchManager.canTouch = true;
        ShopCanvas.SetActive(false);
    }
}
