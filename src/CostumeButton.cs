/*
 * Drives one costume button in the shop, showing Equipped, Owned or a crystal price. When touched,
 * it either equips an owned costume or buys one. Each button subscribes UpdateStatus to the root
 * ShopManager, so calling CallUpdateStatus after an equip or purchase refreshes every button at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class CostumeButton : MonoBehaviour
{
    public int buttonId;
    public GameObject myText;
    public GameObject myImage;
    public Sprite blueButton;
    public Sprite orangeButton;

    // Start is called before the first frame update
    void Start()
    {
        // Child 0 is the image that is hidden once the costume is owned and child 1 is the text,
        // so the hierarchy order matters.
        myImage = transform.GetChild(0).gameObject;
        myText = transform.GetChild(1).gameObject;
        transform.root.GetComponent<ShopManager>().UpdateStatus += UpdateStatus;
        UpdateStatus();
    }

    public void UpdateStatus()
    { 
        if(PlayerData.currentCostumeId == buttonId)
        {
            myImage.SetActive(false);
            Vector3 v3 = myText.transform.localPosition;
            v3.x = 0;
            myText.transform.localPosition = v3;
            myText.GetComponent<I2.Loc.Localize>().SetTerm("Equipped");
            GetComponent<Image>().sprite = orangeButton;
        }
        else
        {
            GetComponent<Image>().sprite = blueButton;
            // A non-empty unlock string marks the costume as owned.
            if (PlayerData.isCostumeUnlocked[buttonId] != string.Empty)
            {
                myImage.SetActive(false);
                Vector3 v3 = myText.transform.localPosition;
                v3.x = 0;
                myText.transform.localPosition = v3;
                myText.GetComponent<I2.Loc.Localize>().SetTerm("Owned");
            } 
        }
    }

    public void Touched()
    {
        if (PlayerData.isCostumeUnlocked[buttonId] != string.Empty)
        {
            PlayerData.currentCostumeId = buttonId;
            PlayerData.currentCostumeColor = "basic";
            GameObject.Find("player").GetComponent<SetPlayerCostume>().SetCostume(buttonId, "basic");
            transform.root.GetComponent<ShopManager>().CallUpdateStatus();
        }
        else
        {
            // The price is parsed from the label, which holds a plain integer only while the
            // costume is unowned; owned costumes take the branch above instead.
            int myCost = Convert.ToInt32(myText.GetComponent<Text>().text);
            Debug.Log(myCost);
            if (PlayerData.cristal >= myCost)
            {
                PlayerData.cristal -= myCost;
                PlayerData.isCostumeUnlocked[buttonId] += "b";
                transform.root.GetComponent<ShopManager>().CallUpdateStatus();
            }
        }
    }

}
