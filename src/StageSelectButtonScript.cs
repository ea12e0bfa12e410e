/*
 * Drives one chapter button. Each frame it shows one of three states from
 * PlayerData.unlockChapter: unlocked, buyable next, or locked. A click either enters an unlocked
 * chapter or buys the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StageSelectButtonScript : MonoBehaviour
{
    public int targStage;
    public ulong cost;
    public string oilLevel;
    public GameObject infText;
    public GameObject nameText;
    public GameObject oilCost;
    public GameObject oilImage;

    void Start()
    {
        // Buttons above unlockChapter, including the next buyable one, get "???" and a black oil
        // image. This runs only once, at start.
        if(PlayerData.unlockChapter < targStage)
        {
            nameText.GetComponent<Text>().text = "???";
            oilImage.GetComponent<Image>().color = Color.black;
        }
    }

    public void Update()
    {
        // With unlockChapter 2, chapters 0–2 are unlocked, chapter 3 shows its price, and 4 and
        // above show "Locked".
        if (PlayerData.unlockChapter >= targStage)
        {
            infText.GetComponent<Text>().text = "Level : " + oilLevel;
            infText.SetActive(true);
            oilCost.SetActive(false);
        }
        else if (PlayerData.unlockChapter == targStage - 1)
        {
            oilCost.SetActive(true);
            infText.SetActive(false);
            oilCost.transform.GetChild(0).GetComponent<Text>().text = PlayerData.GetMoneyForIndicator(cost.ToString());
        }
        else
        {
            infText.SetActive(true);
            oilCost.SetActive(false);
            infText.GetComponent<Text>().text = "Locked";
        }
    }

    public void SetStage()
    {
        if (PlayerData.unlockChapter >= targStage)
        {
            ChangeModeUi.canChange = false;
            // Entering a chapter always starts at stage 1 of it.
            PlayerData.currentStage = 1;
            PlayerData.currentChapter = targStage;
            SfxManager.instance.StartSound(2);
            TransitionManager.instance.LoadSceneWithTransition(0, new Vector2(-1, -1), 0.7f);
        }
        else if (PlayerData.unlockChapter == targStage - 1)
        {
            if (PlayerData.money >= cost)
            {
                // Only the next chapter can be bought; the unlock is saved at once.
                PlayerData.money -= cost;
                PlayerData.unlockChapter++;
                nameText.GetComponent<Text>().text = LocalizationManager.GetTranslation("OilName" + (targStage + 1).ToString());
                oilImage.GetComponent<Image>().color = Color.white;
                SaveManager.SaveData();
            }
        }
    }
}
