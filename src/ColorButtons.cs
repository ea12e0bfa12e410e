/*
 * Drives one costume colour button. On start it shows whether its colour is locked, enlarges
 * itself if it matches the worn colour, and subscribes to events on the PaintingDisplay named
 * "UpDisplay". A click either dresses the player or opens an unlock popup. It then recolours the
 * target display, raises the off event so subscribed buttons shrink, and enlarges itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorButtons : MonoBehaviour
{
	public GameObject targetObject;
	public string myColor;
	public string colorCode;
	private PaintingDisplay displayManager;
	// Use this for initialization
	void Start ()
    {
        ApplyUnlockStatus();
        displayManager = GameObject.Find("UpDisplay").GetComponent<PaintingDisplay>();
        if (PlayerData.currentCostumeColor == myColor)
        {
            // The button for the worn colour also pushes its code to the display, so the display
            // opens on that colour.
            displayManager.displayColorCode = colorCode;
            transform.localScale = new Vector2(1f, 1f);
            GetComponent<Image>().color = new Color(1, 1, 1f);
        }
        else
        {
            transform.localScale = new Vector2(0.8f, 0.8f);
            GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
        }
        displayManager.colorButtonOffEvent += TurnOff;
        displayManager.colorButtonApplyUnlockEvent += ApplyUnlockStatus;
        // On reset only the "basic" button lights up and every other button dims.
        if (myColor == "basic")
        {
            displayManager.colorButtonResetEvent += TurnOn;
        }
        else
        {
            displayManager.colorButtonResetEvent += TurnOff;
        }
    }
    public void TurnOn()
    {
        // Finishing any running tweens first stops quick on/off toggles from leaving scale or
        // rotation halfway between states.
        transform.DOComplete();
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutExpo);
        transform.DORotate(new Vector3(0, 0, 180), 0.5f);
        GetComponent<Image>().color = new Color(1, 1, 1);
    }
    public void TurnOff()
    {
        transform.DOComplete();
        transform.DORotate(new Vector3(0, 0, 0), 0.5f);
        transform.DOScale(0.8f, 0.5f).SetEase(Ease.OutExpo);
        transform.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
    }

    public void ApplyUnlockStatus()
    {
        if (IsUnlocked())
        {
            // Child 0 works as a lock overlay, hidden by scaling it to zero when the colour is
            // unlocked.
            transform.GetChild(0).localScale = new Vector2(0, 0);
        }
        else
        {
            transform.GetChild(0).localScale = new Vector2(1, 1);
        }
    }

    public bool IsUnlocked()
    {
        Debug.Log(PlayerData.isCostumeUnlocked.Length);
        // The unlock entry at the target's displayIndex is read as a string of colour codes. The
        // colour counts as unlocked when its code appears anywhere in that string.
        if (PlayerData.isCostumeUnlocked[targetObject.GetComponent<PaintingDisplay>().displayIndex].ToString().IndexOf(colorCode) != -1)
        {
            //unlock
            return true;
        }
        //locked
        return false;
    }
    public void SetColor(BaseEventData ev)
    {
        if(PaintingDisplay.instance.IsMoving())
        {
            return;
        }

        if (IsUnlocked())
        {
            GameObject.Find("player").GetComponent<SetPlayerCostume>().SetCostume(targetObject.GetComponent<PaintingDisplay>().displayIndex, myColor);
        }
        else
        {
            //unlock
            string[] str = { colorCode, targetObject.GetComponent<PaintingDisplay>().displayIndex.ToString(), myColor };
            PopupManager.instance.Popup(objectIndex.painting, str);
        }
        targetObject.GetComponent<PaintingDisplay>().ChangeDisplayColor(myColor, colorCode);
        // Raising the off event dims every subscribed button, this one included, so TurnOn has to
        // come after it.
        displayManager.colorButtonOffEvent();
        TurnOn();
    }
}
