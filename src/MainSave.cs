/*
 * Moves saved progress between the static PlayerData fields and a plain object that holds the same
 * values in anti-cheat obscured types. The parameterless constructor takes a snapshot of
 * PlayerData into the instance fields. The constructor that takes a MainSave writes a loaded
 * instance back into PlayerData, or starts fresh costume and relic collections when given null.
 * After either branch it makes sure costume slot 0 is not empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static PlayerData;

public class MainSave
{
    public ObscuredULong money;
    public ObscuredInt cristal;
    public ObscuredInt drilLevel = 1;
    public ObscuredInt highestDrilLevel = 1;
    public ObscuredInt stageUnlock = 0;
    public ObscuredInt chapterUnlock = 0;
    public ObscuredInt currentCostumeId = 0;
    public ObscuredString currentCostumeColor = "basic";
    public ObscuredString[] isCostumeUnlocked;
    public ObscuredString[] relicList;
    public string userId = string.Empty;
    public string userPassword = string.Empty;

    public MainSave()
    {
        money = PlayerData.money;
        cristal = PlayerData.cristal;
        
        drilLevel = PlayerData.drilLevel;
        highestDrilLevel = PlayerData.highestDrilLevel;

        stageUnlock = PlayerData.stageUnlock;
        chapterUnlock = PlayerData.unlockChapter;

        currentCostumeId = PlayerData.currentCostumeId;
        currentCostumeColor = PlayerData.currentCostumeColor;

        // Array assignment shares the reference, so later changes to elements of
        // PlayerData.isCostumeUnlocked also show up in this snapshot.
        isCostumeUnlocked = PlayerData.isCostumeUnlocked;

        // Creating the list here lets Count be read below, and it leaves PlayerData holding an
        // empty list rather than null.
        if (PlayerData.relicList == null) PlayerData.relicList = new List<ObscuredString>();

        // The relic list is copied into a new array, so adding or removing relics afterwards does
        // not change this snapshot.
        relicList = new ObscuredString[PlayerData.relicList.Count];
        for(int i = 0; i<PlayerData.relicList.Count; i++)
        {
            relicList[i] = PlayerData.relicList[i];
        }

        userId = PlayerData.userId;
        userPassword = PlayerData.userPassword;
    }
    public MainSave(MainSave load)
    {
        if(load != null)
        {
            PlayerData.money = load.money;
            PlayerData.cristal = load.cristal;

            PlayerData.drilLevel = load.drilLevel;
            PlayerData.highestDrilLevel = load.highestDrilLevel;

            PlayerData.stageUnlock = load.stageUnlock;
            PlayerData.unlockChapter = load.chapterUnlock;

            PlayerData.currentCostumeId = load.currentCostumeId;
            PlayerData.currentCostumeColor = load.currentCostumeColor;

            PlayerData.isCostumeUnlocked = SaveManager.LoadArray<ObscuredString>(load.isCostumeUnlocked, PlayerData.costumeCount, string.Empty);

            PlayerData.relicList = SaveManager.LoadArrayAsList<ObscuredString>(load.relicList);

            PlayerData.userId = load.userId;
            PlayerData.userPassword = load.userPassword;
        }
        else
        {
            // With no save, only the costume and relic collections are reset. Money, levels and
            // the other PlayerData fields keep their current values, and every costume slot starts
            // as an empty string.
            PlayerData.isCostumeUnlocked = new ObscuredString[PlayerData.costumeCount];
            for (int i = 0; i < PlayerData.isCostumeUnlocked.Length; i++)
            {
                PlayerData.isCostumeUnlocked[i] = string.Empty;
            }

            PlayerData.relicList = new List<ObscuredString>();

        }

        // This runs after both branches, so slot 0 holds "b" whenever it would be empty. It
        // indexes [0], so the array must hold at least one element.
        if (PlayerData.isCostumeUnlocked[0] == string.Empty) PlayerData.isCostumeUnlocked[0] = "b";
    }
}
