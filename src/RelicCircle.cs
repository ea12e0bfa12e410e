/*
 * Drives the relic circle panel in two modes that SwitchingButtonScript toggles. Inventory mode
 * shows one relic's picture, rank and effect text. Enchant mode collects up to five relics of one
 * rank into slots. chosenRelics holds indexes into the relic list, and each change redraws all
 * five slots from it. SynthesisItems then removes those five and adds one random relic a rank
 * higher. The relic list is dimmed by rank while a pick is in progress, and cleared again on
 * enable and when the last pick is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using ObscuredInt = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;

public class RelicCircle : MonoBehaviour
{
    /// <summary>
    /// Local positions the circle tweens to for each mode.
    /// </summary>
    private Vector2 enchantPos;
    private Vector2 inventoryPos;

    public GameObject[] enchantRelicImages;

    public GameObject inventoryText;

    /// <summary>
    /// Indexes into the relic list of the relics picked for enchanting, in the order picked.
    /// </summary>
    private List<int> chosenRelics;

    /// <summary>
    /// Rank of the first pick; every later pick must share it.
    /// </summary>
    private int chosenRelicRankForEnchant;

    void Start()
    {
        enchantPos = new Vector2(-561, -61);
        inventoryPos = new Vector2(-561, 76);
        chosenRelics = new List<int>();
    }

    /// <summary>
    /// Every pick is dropped and the slots hidden each time the panel opens, so a pick never
    /// carries over between visits.
    /// </summary>
    private void OnEnable()
    {
        ClearChosenRelics();

        // Hides the inventory relic picture until a relic is chosen.
        Color temp = transform.GetChild(1).GetChild(0).GetComponent<Image>().color;
        temp.a = 0f;
        transform.GetChild(1).GetChild(0).GetComponent<Image>().color = temp;

        for (int i = 0; i < enchantRelicImages.Length; i++)
        {
             temp = enchantRelicImages[i].GetComponent<Image>().color;
            temp.a = 0f;
            enchantRelicImages[i].GetComponent<Image>().color = temp;
        }

        GameObject.Find("RelicListUi").GetComponent<RelicListUi>().ClearFilter();
    }

    public void SetInventoryMode()
    {
        // Finishes any running tween at once, so repeated toggles do not pile up size and move
        // tweens.
        transform.DOComplete();
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(300, 300), 0.5f);
        transform.DOLocalMove(inventoryPos, 0.5f);
        // Child 1 holds the inventory view and child 0 the enchant view.
        transform.GetChild(1).gameObject.SetActive(true);
        transform.GetChild(0).gameObject.SetActive(false);
        StartCoroutine(SetAlphaInInventoryCoroutine());
    }
    public void SetEnchantMode()
    {
        transform.DOComplete();
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(600, 600), 0.5f);
        transform.DOLocalMove(enchantPos, 0.5f);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(true);
        StartCoroutine(SetAlphaInEnchantCoroutine());
    }

    /// <summary>
    /// Fades the five slot backgrounds in over 30 frames. Alpha goes from 0 up to (45 + 128) / 255,
    /// about 0.68, reached at i = 29. This needs at least five slot images.
    /// </summary>
    private IEnumerator SetAlphaInEnchantCoroutine()
    {
        float alpha = 0f;
        

        for(int i = 0; i < 30f; i++)
        {
            alpha = (i / (30f - 1f)) * (45f / 255f + 128f / 255f);
            for (int j = 0; j < 5; j++)
            {
                Color c = enchantRelicImages[j].transform.parent.GetComponent<Image>().color;
                c.a = alpha;
                enchantRelicImages[j].transform.parent.GetComponent<Image>().color = c;
            }
            yield return null;
        }
    }

    private IEnumerator SetAlphaInInventoryCoroutine()
    {
        float alpha = 0f;
        

        for (int i = 0; i < 30f; i++)
        {
            alpha = (i / (30f - 1f)) * (45f / 255f + 128f / 255f);
            // Same 30-frame fade as enchant mode, applied to a single image of the inventory view.
            Color c = transform.GetChild(1).GetChild(1).GetComponent<Image>().color;
            c.a = alpha;
            transform.GetChild(1).GetChild(1).GetComponent<Image>().color = c;

            yield return null;
        }
    }

    public void ChosenRelicForInventory(int indexOfRelicList)
    {
        // The returned pair holds the rank first and the code second.
        int[] indexes = RelicManager.instance.GetRelicOrNull(indexOfRelicList);
        int rank = indexes[0];
        int codeNumber = indexes[1];
        // Sprites are named by code then rank, so code 2 at rank 3 loads "images/Relics/23".
        Sprite relic_sprite = Resources.Load<Sprite>($"images/Relics/{codeNumber}{rank}");
        transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = relic_sprite;
        Color alphaOne = transform.GetChild(1).GetChild(0).GetComponent<Image>().color;
        alphaOne.a = 1f;
        transform.GetChild(1).GetChild(0).GetComponent<Image>().color = alphaOne;

        inventoryText.GetComponent<Localize>().SetTerm("RelicInf" + codeNumber);
        // The rank letters are put in front of the translated title text before it is passed as
        // the rankWithName parameter.
        string rankWithName = GetStringRankByLevel(rank) + LocalizationManager.GetTermTranslation("RelicTitle" + codeNumber + rank, true, 0, true, false, null, null).Substring(12);
        inventoryText.GetComponent<LocalizationParamsManager>().SetParameterValue("rankWithName", rankWithName, true);
        inventoryText.GetComponent<LocalizationParamsManager>().SetParameterValue("skilEffect", GetSkilEffectByLevel(codeNumber, rank), true);

    }

    /// <summary>
    /// Codes 0 and 2 format the bonus as a percent and code 1 as levels. The bonus depends only on
    /// the level, and any other code gives an empty string.
    /// </summary>
    public string GetSkilEffectByLevel(int relicCode, int relicLevel)
    {
        string effect = string.Empty;
        switch (relicCode)
        {
            case 0:
                effect = "+" + RelicManager.instance.relicBonusConstant[relicLevel] + "%";
                break;
            case 1:
                effect = "+" + RelicManager.instance.relicBonusConstant[relicLevel] + " Level";
                break;
            case 2:
                effect = "+" + RelicManager.instance.relicBonusConstant[relicLevel] + "%";
                break;
        }

        return effect;
    }

    /// <summary>
    /// Maps levels 0 to 7 to C, B, A, AA, AAA, S, SS and SSS. Any other value gives an empty
    /// string.
    /// </summary>
    public string GetStringRankByLevel(int relicLevel)
    {
        string rankText = string.Empty;
        switch (relicLevel)
        {
            case 0: rankText = "C"; break;
            case 1: rankText = "B"; break;
            case 2: rankText = "A"; break;
            case 3: rankText = "AA"; break;
            case 4: rankText = "AAA"; break;
            case 5: rankText = "S"; break;
            case 6: rankText = "SS"; break;
            case 7: rankText = "SSS"; break;
        }
        return rankText;
    }

    /// <summary>
    /// Does nothing unless exactly five relics are picked.
    /// </summary>
    public void SynthesisItems()
    {
        int randomNumber = 0;
        if (chosenRelics.Count == 5)
        {
            // Removing from the highest index down keeps the lower indexes still to remove valid.
            // For example, picks {3, 7, 1, 9, 4} are removed as 9, 7, 4, 3, 1.
            chosenRelics.Sort();
            chosenRelics.Reverse();
            // Integer Random.Range excludes its upper bound, so the new code is one of 0 to
            // relicCount - 1.
            randomNumber = Random.Range(0, RelicManager.instance.relicCount);
            for (int i = 0; i < 5; i++)
            {
                RelicManager.instance.RemoveRelic(chosenRelics[i]);
            }
            // The result is one rank above the picks. Picks of rank 7 are refused, so the result
            // is at most 7.
            RelicManager.instance.AddRelic(chosenRelicRankForEnchant + 1, randomNumber);
            RelicManager.instance.QuickSortRelic();
            // Picks are cleared before the list is rebuilt, since the stored indexes no longer
            // match it.
            ClearChosenRelics();
            GameObject.Find("RelicListUi").GetComponent<RelicListUi>().UpdateList();
            // The data is saved before the result display is shown.
            SaveManager.SaveData();
            RelicDisplayManager.instance.ShowDisplay(chosenRelicRankForEnchant + 1, randomNumber);
        }
    }

    /// <summary>
    /// Adds a relic to the enchant slots if it fits the rules, then redraws all five slots.
    /// </summary>
    public void ChosenRelicForEnchant(int indexOfRelicList)
    {
        if(chosenRelics.Count >= 5)
        {

            return;
        }

        int[] indexes = RelicManager.instance.GetRelicOrNull(indexOfRelicList);
        

        // The first pick fixes the rank and dims every relic of another rank in the list.
        if(chosenRelics.Count == 0)
        {
            chosenRelicRankForEnchant = indexes[0];
            // A relic of rank 7 or higher cannot start an enchant, and nothing is recorded.
            if(chosenRelicRankForEnchant >= 7)
            {
                return;
            }
            GameObject.Find("RelicListUi").GetComponent<RelicListUi>().FilterItems(chosenRelicRankForEnchant);
        }
        else
        {
            // Later picks of another rank, or a relic already picked, are ignored.
            if(chosenRelicRankForEnchant != indexes[0])
            {
                return;
            }

            if(chosenRelics.IndexOf(indexOfRelicList) != -1)
            {
                return;
            }
        }

        chosenRelics.Add(indexOfRelicList);

        // Filled slots show their relic at full alpha, and the rest go fully transparent.
        for(int i = 0; i < 5; i++)
        {
            if(i < chosenRelics.Count)
            {
                int[] indexesForTexture = RelicManager.instance.GetRelicOrNull(chosenRelics[i]);
                enchantRelicImages[i].GetComponent<Image>().sprite = Resources.Load<Sprite>($"images/Relics/{indexesForTexture[1]}{indexesForTexture[0]}");
                //alpha 1 로
                Color tempp = enchantRelicImages[i].GetComponent<Image>().color;
                tempp.a = 1f;
                enchantRelicImages[i].GetComponent<Image>().color = tempp;
            }
            else
            {
                Color tempp = enchantRelicImages[i].GetComponent<Image>().color;
                tempp.a = 0f;
                enchantRelicImages[i].GetComponent<Image>().color = tempp;
            }
        }
    }

    /// <summary>
    /// Removes the pick in slot indexId and returns how many picks remain. An index past the last
    /// pick changes nothing and returns the count as it is.
    /// </summary>
    public int DeleteChosenRelic(int indexId)
    {
        if(indexId >= chosenRelics.Count)
        {
            return chosenRelics.Count;
        }
        chosenRelics.RemoveAt(indexId);

        // Removing a pick shifts the later ones down a slot, so every slot is redrawn.
        for(int i = 0; i < 5; i++)
        {
            if(i < chosenRelics.Count)
            {
                int[] indexes = RelicManager.instance.GetRelicOrNull(chosenRelics[i]);
                int codeNumber = indexes[1];
                enchantRelicImages[i].GetComponent<Image>().sprite = Resources.Load<Sprite>($"images/Relics/{codeNumber}{indexes[0]}");
                //alpha 1 로
                Color tempp = enchantRelicImages[i].GetComponent<Image>().color;
                tempp.a = 1f;
                enchantRelicImages[i].GetComponent<Image>().color = tempp;
            }
            else
            {
                Color tempp = enchantRelicImages[i].GetComponent<Image>().color;
                tempp.a = 0f;
                enchantRelicImages[i].GetComponent<Image>().color = tempp;
            }
        }

        return chosenRelics.Count;
    }

    /// <summary>
    /// Also called from OnEnable, which Unity runs before Start, so the list may not exist yet;
    /// hence the null check.
    /// </summary>
    public void ClearChosenRelics()
    {
        for (int i = 0; i < enchantRelicImages.Length; i++)
        {
            Color temp = enchantRelicImages[i].GetComponent<Image>().color;
            temp.a = 0f;
            enchantRelicImages[i].GetComponent<Image>().color = temp;
        }

        if (chosenRelics != null)
            chosenRelics.Clear();
        
    }
}
