/*
 * One tile in the relic list. SetItem draws its panel, picture and rank label. A touch passes the
 * tile's list index to the relic circle, in inventory or enchant mode depending on the shared
 * switch state.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelicItem : MonoBehaviour
{
    int id;
    int rank;
    /// <summary>
    /// Position of this relic in the player's relic list; this is what gets passed to the circle.
    /// </summary>
    int index;
    string strRank;
    int panelColor;
    Color rankTextColor;

    public void SetItem(int _rank, int _id, int _index)
    {
        rankTextColor = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
        // Panel group by rank: 0 for C, 1 for B, 2 for A to AAA and 3 for S to SSS. The outline
        // colours are the same as in the popup display.
        switch (_rank)
        {
            case 0: strRank = "C"; panelColor = 0; break;
            case 1: strRank = "B"; panelColor = 1; break;
            case 2: strRank = "A"; panelColor = 2; break;
            case 3: strRank = "AA"; panelColor = 2; rankTextColor = new Color(255 / 255.0f, 124 / 255.0f, 102 / 255.0f); break;
            case 4: strRank = "AAA"; panelColor = 2; rankTextColor = new Color(255 / 255.0f, 193 / 255.0f, 67 / 255.0f); break;
            case 5: strRank = "S"; panelColor = 3; break;
            case 6: strRank = "SS"; panelColor = 3; rankTextColor = new Color(255 / 255.0f, 124 / 255.0f, 102 / 255.0f); break;
            case 7: strRank = "SSS"; panelColor = 3; rankTextColor = new Color(255 / 255.0f, 193 / 255.0f, 67 / 255.0f); break;
        }
        GetComponent<Image>().sprite = Resources.Load<Sprite>($"images/RelicPanels/" + panelColor);
        transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>($"images/Relics/{_id}{_rank}");
        transform.GetChild(1).GetComponent<Text>().text = strRank;
        transform.GetChild(1).GetComponent<Outline>().effectColor = rankTextColor;
        id = _id;
        rank = _rank;
        index = _index;
    }

    public void GetTouched()
    {
        // The static flag is owned by SwitchingButtonScript and decides which circle handler
        // receives the index.
        if(SwitchingButtonScript.isInventory)
        {
            GameObject.Find("Circle").GetComponent<RelicCircle>().ChosenRelicForInventory(index);
        }
        else
        {
            GameObject.Find("Circle").GetComponent<RelicCircle>().ChosenRelicForEnchant(index);
        }
    }
}
