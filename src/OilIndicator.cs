/*
 * Shows the player's money as text with a comma every three digits, refreshed every frame, and
 * makes the parent horizontal layout lay out again one frame after start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OilIndicator : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(AlignStart());
    }

    void Update()
    {
        string str = PlayerData.money.ToString();
        string temp = string.Empty;

        if (str.Length > 3)
        {
            // Digits are copied from right to left, with a comma put in front after every third
            // one: 1234567 becomes 1,234,567, and 123456 gets a leading comma that the check below
            // removes.
            for (int i = 0; i < str.Length; ++i)
            {
                temp = temp.Insert(0, str[str.Length - 1 - i] + string.Empty);
                if ((i + 1) % 3 == 0) temp = temp.Insert(0, ",");
            }
        }
        else
        {
            temp = str;
        }

        if (temp[0] == ',') temp = temp.Remove(0, 1);
        GetComponent<Text>().text = temp;
    }

    private IEnumerator AlignStart()
    {
        yield return null;
        // Turning the layout group off and on again makes it recompute its children's positions.
        transform.parent.gameObject.GetComponent<HorizontalLayoutGroup>().enabled = false;
        transform.parent.gameObject.GetComponent<HorizontalLayoutGroup>().enabled = true;
    }
}
