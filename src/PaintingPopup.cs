/*
 * Buys a costume colour for 10 crystals, using the colour, slot index and a third value taken from
 * the popup's arguments.
 */
using UnityEngine;

/// <summary>
/// Each value's number is used as an index into PopupManager.popupObjects, so the order must match
/// that array.
/// </summary>
public enum objectIndex
{
    painting,
    chest,
    fail,
    registerFail,
    registerFailDueToId,
    saveDataSuccess
}

public class PaintingPopup : MonoBehaviour
{
    public void Purchase()
    {
        string color = PopupManager.instance.arguments[0];
        int colorIndex = System.Convert.ToInt32(PopupManager.instance.arguments[1]);

        // With fewer than 10 crystals nothing happens and the popup stays open.
        if (PlayerData.cristal >= 10)
        {
            PlayerData.cristal -= 10;
            // Appends the colour string to the unlock entry for that slot.
            PlayerData.isCostumeUnlocked[colorIndex] += color;
            PopupManager.instance.HidePopup();
            PaintingDisplay.instance.ApplyColorUnlockStatus();
            GameObject.Find("player").GetComponent<SetPlayerCostume>().SetCostume(colorIndex, PopupManager.instance.arguments[2]);
            SaveManager.SaveData();
        }
    }

    public void HidePopUp() => PopupManager.instance.HidePopup();
}
