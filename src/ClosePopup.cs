/*
 * Closes whichever popup PopupManager showed last.
 */
using UnityEngine;

public class ClosePopup : MonoBehaviour
{
    public void ClosePopUp() => PopupManager.instance.HidePopup();
}
