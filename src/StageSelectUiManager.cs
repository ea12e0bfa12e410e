/*
 * Builds the chapter selection strip. It sizes the content to fit chapterCount buttons, then
 * creates one button per chapter. Each button gets its localized name, oil sprite, level and cost
 * from CSV row i, and i as its chapter index.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class StageSelectUiManager : MonoBehaviour
{
    public GameObject buttonPrefab;

    void Start()
    {
        // Width is 460 + 440·(n−1) but never below 1700: 5 chapters give 2220, 3 give 1700.
        GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Max(1700, 460 + (440 * (PlayerData.chapterCount - 1))), 0);

        for (int i = 0; i < PlayerData.chapterCount; i++)
        {
            GameObject tempObject = Instantiate(buttonPrefab, transform);
            // Buttons are 440 apart, starting at x = 230.
            tempObject.transform.localPosition = new Vector2(230 + 440 * i, -366.5f);
            tempObject.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.GetTranslation("OilName" + (i + 1).ToString());
            tempObject.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load <Sprite>("Oils/" + i);

            tempObject.GetComponent<StageSelectButtonScript>().oilLevel = CSVDataManager.instance.GetValueFromNormal("level", i).ToString();
            // The CSV value is parsed as an unsigned integer, so a non-numeric cost throws here.
            tempObject.GetComponent<StageSelectButtonScript>().cost = ulong.Parse(CSVDataManager.instance.GetValueFromNormal("cost", i).ToString());
            // Fields are set right after Instantiate; the new button's own Start runs later, so it
            // sees them.
            tempObject.GetComponent<StageSelectButtonScript>().targStage = i;
        }
    }

    void Update()
    {
        
    }
}
