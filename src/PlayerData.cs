/*
 * Holds the player's progress, costume, account and relic state as static fields, most wrapped in
 * the anti-cheat obscured types, and formats money strings for display.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class PlayerData : MonoBehaviour {
    public static ObscuredULong money;

    public static ObscuredInt
    drilLevel = 1, highestDrilLevel = 1, earnLevel = 0,
    stageUnlock = 1, currentStage = 0, chapterCount = 21, unlockChapter = 0, currentChapter = 0,
    costumeCount = 6, currentCostumeId = 0;

    public static ObscuredString currentCostumeColor = "basic";
    public static ObscuredString[] isCostumeUnlocked;

    public static string userId = string.Empty, userPassword = string.Empty;
    public static ObscuredInt cristal;

    public static List<ObscuredString> relicList;
    
    /// <summary>
    /// Groups digits in threes from the right. Each character is prepended in reverse with a comma
    /// after every third one, and a leading comma is then dropped; "123456" builds ",123,456" and
    /// returns "123,456". Strings of three or fewer characters return unchanged, and an empty
    /// string makes output[0] throw.
    /// </summary>
    public static string GetMoneyForIndicator(string val) {
        string output = string.Empty;
        if (val.Length > 3) {
            for (int i = 0; i < val.Length; i++) {
                output = output.Insert(0, val[val.Length - 1 - i] + string.Empty);
                if ((i + 1) % 3 == 0) output = output.Insert(0, ",");
            }
        }
        else output = val;
        if (output[0] == ',') output = output.Remove(0, 1);
        return output;
    }
}
