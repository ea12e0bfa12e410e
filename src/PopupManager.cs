/*
 * Keeps one popup manager across scenes. It scales popups in and out and remembers the last one
 * shown so it can be closed later. Only popups opened through PopupWithPause freeze and then
 * restore mode switching, player movement and touch.
 */
using UnityEngine;
using DG.Tweening;

public class PopupManager : MonoBehaviour {
    bool isPaused = false;
    /// <summary>
    /// Starts at -1, so HidePopup() depends on Popup or HidePopup(index) having set it first.
    /// </summary>
    int targetIndex = -1;

    public static PopupManager instance;
    /// <summary>
    /// Read by popup scripts after opening, e.g. PaintingPopup takes colour, index and a third
    /// value from it.
    /// </summary>
    public string[] arguments;
    public GameObject[] popupObjects;

    public void PopupWithPause(objectIndex index, string[] _arguments)
    {
        PauseGame();
        isPaused = true;
        Popup(index, _arguments);
    }

    public void Popup(objectIndex index, string[] _arguments)
    {
        arguments = _arguments;
        targetIndex = (int)index;
        popupObjects[targetIndex].transform.DOScale(1, 0.5f).SetEase(Ease.OutQuart);
    }

    public void HidePopupAll()
    {
        // Only scales the popups down; it neither resumes the game nor clears isPaused.
        for (int i = 0; i < popupObjects.Length; i++) popupObjects[i].transform.DOScale(0, 0.5f).SetEase(Ease.OutQuart);
    }

    public void HidePopup(objectIndex index)
    {
        targetIndex = (int)index;
        HidePopup();
    }

    public void HidePopup()
    {
        // Only resumes if the shown popup paused the game, so ordinary popups leave input as it
        // was.
        if (isPaused) ResumeGame();
        popupObjects[targetIndex].transform.DOScale(0, 0.5f).SetEase(Ease.OutQuart);
        isPaused = false;
    }

    void PauseGame()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
    }

    void ResumeGame()
    {
        ChangeModeUi.canChange = true;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;
        TouchManager.canTouch = true;
    }

    void Start()
    {
        // The first instance is kept; any later copy, such as one from reloading the scene,
        // destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }
}
