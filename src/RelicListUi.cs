/*
 * Builds the relic list as a grid of five columns, one tile per stored relic, and keeps the tiles
 * in relicItems by list index. UpdateList rebuilds everything from scratch after any change.
 * FilterItems and ClearFilter only recolour existing tiles to show which ones may be picked for an
 * enchant.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelicListUi : MonoBehaviour
{
    public GameObject relicItemPrefab;
    /// <summary>
    /// Indexed the same as the player's relic list, so tile i shows relic i.
    /// </summary>
    public GameObject[] relicItems;

    /// <summary>
    /// Column x positions, together with the first row's y and the step between rows.
    /// </summary>
    int[] itemPositionX = new int[5];
    int itemPositionY = -15;
    int itemBlankY = -210;

    // Start is called before the first frame update
    void Start()
    {
        itemPositionX[0] = -400;
        itemPositionX[1] = -192;
        itemPositionX[2] = 15;
        itemPositionX[3] = 222;
        itemPositionX[4] = 430;
        UpdateList();
    }

    /// <summary>
    /// Tiles of the given rank stay white and all others turn grey (153/255).
    /// </summary>
    public void FilterItems(int rank)
    {
        for(int i = 0; i < relicItems.Length; i++)
        {
            // The list is read again for each tile, so relicItems must match the current list.
            int[] info = RelicManager.instance.GetRelicOrNull(i);

            if(info[0] == rank)
            {
                relicItems[i].GetComponent<Image>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
                relicItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
            }
            else
            {
                relicItems[i].GetComponent<Image>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
                relicItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
            }
        }
    }

    public void ClearFilter()
    {
        for (int i = 0; i < relicItems.Length; i++)
        {
            relicItems[i].GetComponent<Image>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
            relicItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so old tiles still count as children while
    /// this loop runs.
    /// </summary>
    public void UpdateList()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        // Rows are (count - 1) / 5 + 1 and the height is 15 + 215 per row. For example, 12 relics
        // give 3 rows and a height of 660. With no relics, integer division still gives one row, a
        // height of 230, and no tiles.
        size.y = 15 + 215 * ((PlayerData.relicList.Count - 1) / 5 + 1);
        GetComponent<RectTransform>().sizeDelta = size;

        relicItems = new GameObject[PlayerData.relicList.Count];

        for (int i = 0; i < ((PlayerData.relicList.Count - 1) / 5 + 1); i++)
        {
            // The last row holds (count - 1) % 5 + 1 tiles. For example, 12 relics put 2 tiles in
            // the third row.
            if (i + 1 == ((PlayerData.relicList.Count - 1) / 5 + 1))
            {
                for (int j = 0; j < (PlayerData.relicList.Count - 1) % 5 + 1; j++)
                {
                    int[] indexes = RelicManager.instance.GetRelicOrNull(i * 5 + j);
                    GameObject relic_item = Instantiate(relicItemPrefab, transform);
                    // Each row sits 210 lower than the one before, starting at y = -15.
                    relic_item.transform.localPosition = new Vector2(itemPositionX[j], itemPositionY + itemBlankY * i);
                    relic_item.GetComponent<RelicItem>().SetItem(indexes[0], indexes[1], i * 5 + j);
                    relicItems[i * 5 + j] = relic_item;
                }
            }
            else
            {
                for (int j = 0; j < 5; j++)
                {
                    int[] indexes = RelicManager.instance.GetRelicOrNull(i * 5 + j);
                    GameObject relic_item = Instantiate(relicItemPrefab, transform);
                    relic_item.transform.localPosition = new Vector2(itemPositionX[j], itemPositionY + itemBlankY * i);
                    relic_item.GetComponent<RelicItem>().SetItem(indexes[0], indexes[1], i * 5 + j);
                    relicItems[i * 5 + j] = relic_item;
                }
            }
        }
        
    }
}
