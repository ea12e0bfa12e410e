/*
 * Shows the coin amount an exchange would give, 5 × drilLevel² × multiplier, with a comma every
 * three digits.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExchangeParamManager : MonoBehaviour
{
    public int multiplier;
    // Update is called once per frame
    void Update()
    {
        long coins = PlayerData.drilLevel * PlayerData.drilLevel;
        coins *= 5;
        coins *= multiplier;
        string str = coins.ToString();
        string finalString = string.Empty;
        if (str.Length > 3)
        {
            // Digits are copied from the right, with a comma after every third: 123456 builds
            // ',123,456' and the leading comma is dropped below, while 1234567 gives '1,234,567'.
            for (int i = 0; i < str.Length; i++)
            {
                finalString = finalString.Insert(0, str[str.Length - 1 - i] + string.Empty);
                if ((i + 1) % 3 == 0)
                {
                    finalString = finalString.Insert(0, ",");
                }
            }
        }
        else
        {
            finalString = str;
        }
        if (finalString[0] == ',')
            finalString = finalString.Remove(0, 1);
        GetComponent<I2.Loc.LocalizationParamsManager>().SetParameterValue("earnCoins", finalString, true);
    }
}
