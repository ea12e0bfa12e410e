/*
 * Keeps the player's relics, stored in PlayerData.relicList as "level/code" strings, together with
 * per-code bonus totals derived from them. SaveManager starts it through StartBySaveManagerScript,
 * which builds the bonus table and the totals before the singleton check. The add and remove calls
 * edit the list, and their WithSort variants reorder it by descending level, then descending code,
 * and recompute the totals. The sort is a hand-written quicksort on a parsed int table, run first
 * on level and then within each level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RelicManager : MonoBehaviour {
    public static RelicManager instance;
    /// <summary>
    /// relicEffects[code] is the sum of relicBonusConstant[level] over every relic with that code.
    /// </summary>
    public ulong[] relicEffects;
    public ulong[] relicBonusConstant;
    public int relicCount = 3;
    // WARNING: Only It is connected with SaveManager::field. There is no independent process 

    public void StartBySaveManagerScript(){
        // Bonus per level, for levels 0 to 7.
        relicBonusConstant = new ulong[8] {1,6,32,170,900,4800,27000,120000};
        relicEffects = new ulong[relicCount];
        // Runs before the singleton check, so a duplicate also computes totals before it is
        // destroyed. PlayerData.relicList must already be non-null.
        UpdateRelicEffects();

        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Zeroes the totals, then adds each relic's level bonus to its code slot; "2/1" and "0/1" give
    /// relicEffects[1] = 32 + 1 = 33. Every code must be below relicCount.
    /// </summary>
    public void UpdateRelicEffects() {
        for (int i = 0; i < relicCount; i++) {
            relicEffects[i] = 0;
        }

        for (int i = 0; i < PlayerData.relicList.Count; i++) {
            int[] relic = GetRelicOrNull(i);
            if (relic != null) {
                relicEffects[relic[1]] += relicBonusConstant[relic[0]];
            }
        }
    }

    /// <summary>
    /// Accumulates the chances until the total reaches a uniform roll in [0,1], and the index
    /// reached becomes the level; {0.5, 0.3, 0.2} with a roll of 0.6 gives level 1. If the chances
    /// sum below the roll, lowestLevel is used. The code is drawn uniformly from
    /// instance.relicCount, so instance must be set.
    /// </summary>
    public int[] Gacha(float[] percentages, int lowestLevel) {
        int[] relic = new int[2];
        float rand = Random.Range(0f, 1f);
        float cumulative = 0;

        for (int i = 0;i < percentages.Length; i++) {
            cumulative+=percentages[i];
            if(cumulative>=rand){
                relic[0] = i;
                relic[1] = Random.Range(0,instance.relicCount);
                return relic;
            }
        }

        relic[0] = lowestLevel;
        relic[1] = Random.Range(0,instance.relicCount);
        return relic;
    }

    /// <summary>
    /// Appends without reordering or refreshing relicEffects; the WithSort variant does both.
    /// </summary>
    public void AddRelic(int level, int relicCode) {
        PlayerData.relicList.Add(System.Convert.ToString(level+"/"+relicCode));
    }

    public void AddRelicWithSort(int level, int relicCode) {
        PlayerData.relicList.Add(System.Convert.ToString(level+"/"+relicCode));
        QuickSortRelic();
    }

    /// <summary>
    /// Removes the first entry equal to "level/code". If none matches, IndexOf returns -1 and
    /// RemoveAt throws ArgumentOutOfRangeException.
    /// </summary>
    public void RemoveRelic(int level, int relicCode) {
        ObscuredString data = System.Convert.ToString(level + "/" + relicCode);
        PlayerData.relicList.RemoveAt(PlayerData.relicList.IndexOf(data));
    }

    public void RemoveRelic(int index) {
        PlayerData.relicList.RemoveAt(index);
    }

    public void RemoveRelicWithSort(int index) {
        RemoveRelic(index);
        QuickSortRelic();
    }

    public void RemoveRelicWithSort(int level, int relicCode) {
        RemoveRelic(level, relicCode);
        QuickSortRelic();
    }

    /// <summary>
    /// Splits the entry at its first "/" into [level, code]. Returns null only for an index past
    /// the end.
    /// </summary>
    public int[] GetRelicOrNull(int index) {
        if(index >= PlayerData.relicList.Count) return null;

        int[] relic = new int[2];
        string temp = PlayerData.relicList[index];

        relic[0] = System.Convert.ToInt32(temp.Substring(0, temp.IndexOf("/")));
        relic[1] = System.Convert.ToInt32(temp.Substring(temp.IndexOf("/") + 1));

        return relic;
    }

    /// <summary>
    /// Sorts ascending by level, then ascending by code within each run of equal levels, and writes
    /// the table back reversed, so the list ends in descending order. For example, "0/2", "1/0",
    /// "0/1" sort to (0,1), (0,2), (1,0) and are stored as "1/0", "0/2", "0/1".
    /// </summary>
    public void QuickSortRelic() {
        System.Collections.Generic.List<ObscuredString> relics = PlayerData.relicList;

        // With zero or one relic nothing needs sorting, but the totals are still refreshed.
        if(relics.Count <= 1) {
            UpdateRelicEffects();
            return;
        }

        int[,] buildRelicList = new int[relics.Count, 2];
        for (int i = 0; i < relics.Count; i++) {
            int[] getRelic = GetRelicOrNull(i);
            buildRelicList[i, 0] = getRelic[0];
            buildRelicList[i, 1] = getRelic[1];
        }
        
        SortByRank(buildRelicList, 0, buildRelicList.GetLength(0) - 1);

        int tempFirst;
        int tempStart = buildRelicList[0, 0];
        // tempEnd holds the first index of the current level run.
        int tempEnd = 0;

        //for continuous line, we sort by relic order
        for (int i = 1; i < buildRelicList.GetLength(0); i++) {
            tempFirst = buildRelicList[i, 0];
            if (tempStart != tempFirst) {
                // The level changed at i, so the run that just ended spans tempEnd to i-1.
                SortByRelic(buildRelicList, tempEnd, i-1);
                tempStart = tempFirst;
                tempEnd = i;
            }
        }
        // The last run has no later level change, so it is sorted here.
        SortByRelic(buildRelicList, tempEnd, buildRelicList.GetLength(0) - 1);
        //qsort ends with smallest, so we need add reversed order
        PlayerData.relicList.Clear();
        for (int i = 0; i < buildRelicList.GetLength(0); i++) {
            ObscuredString buildSetRelic = buildRelicList[buildRelicList.GetLength(0)-1-i, 0] + "/" + buildRelicList[buildRelicList.GetLength(0) - 1-i, 1];
            PlayerData.relicList.Add(buildSetRelic);
        }

        UpdateRelicEffects();
    }

    /// <summary>
    /// Recursive quicksort on column 1 over an inclusive range. The guards recurse only into
    /// non-empty sides, so startIndex never exceeds endIndex.
    /// </summary>
    private void SortByRelic(int[,] inputArray, int startIndex, int endIndex){
        if (startIndex == endIndex) return;

        int tempPivot = PartitionByRelic(inputArray, startIndex, endIndex);

        if (tempPivot > startIndex) {
            SortByRelic(inputArray, startIndex, tempPivot - 1);
        }
        
        if (tempPivot < endIndex) {
            SortByRelic(inputArray, tempPivot + 1, endIndex);
        }
    }
    /// <summary>
    /// The pivot is the range's first code. low moves right past codes no larger than it, high
    /// moves left past codes no smaller, and when both stop they swap. The pivot then swaps into
    /// position high, its final place, which is returned. For example, codes 2,3,1 swap to 2,1,3,
    /// and the pivot moves to index 1, giving 1,2,3.
    /// </summary>
    private int PartitionByRelic(int[,] inputArray, int startIndex, int endIndex){
        int pivot, tempPivot = startIndex;
        int[] temp = new int[2];

        int low = startIndex + 1;
        int high = endIndex;
        pivot = inputArray[startIndex, 1];

        bool lowCheck, highCheck;int loopBreaker = 0;
        while (low <= high) {
            lowCheck = false; highCheck = false;
            
            if(inputArray[low, 1] <= pivot) lowCheck = true;
            if(inputArray[high, 1] >= pivot) highCheck = true;

            if (!lowCheck && !highCheck) {
                temp[0] = inputArray[low, 0];
                temp[1] = inputArray[low, 1];

                inputArray[low, 0] = inputArray[high, 0];
                inputArray[low, 1] = inputArray[high, 1];

                inputArray[high, 0] = temp[0];
                inputArray[high, 1] = temp[1];
            }
            else {
                if (lowCheck) low++;
                if (highCheck) high--;
            }
            loopBreaker++;
            if (loopBreaker >= 1000) break;
        }

        if (high > startIndex) {
            temp[0] = inputArray[high, 0];
            temp[1] = inputArray[high, 1];

            inputArray[high, 0] = inputArray[startIndex, 0];
            inputArray[high, 1] = inputArray[startIndex, 1];

            inputArray[startIndex, 0] = temp[0];
            inputArray[startIndex, 1] = temp[1];

            tempPivot = high;
        } else high = startIndex;

        return high;
    }

    /// <summary>
    /// The same quicksort as SortByRelic, keyed on column 0, the level.
    /// </summary>
    private void SortByRank(int[,] inputArray, int startIndex, int endIndex) {
        if (startIndex == endIndex) return;

        int tempPivot = PartitionByRank(inputArray, startIndex, endIndex);

        if (tempPivot > startIndex) {
            SortByRank(inputArray, startIndex, tempPivot - 1);
        }
        if (tempPivot < endIndex) {
            SortByRank(inputArray, tempPivot + 1, endIndex);
        }
    }
    /// <summary>
    /// The same partition as PartitionByRelic, comparing levels.
    /// </summary>
    private int PartitionByRank(int[,] inputArray, int startIndex, int endIndex) {
        int pivot, tempPivot = startIndex;
        int[] temp = new int[2];

        int low = startIndex + 1;
        int high = endIndex;
        pivot = inputArray[startIndex, 0];

        bool lowCheck, highCheck; int loopBreaker = 0;
        while (low <= high) {
            lowCheck = false; highCheck = false;

            if (inputArray[low, 0] <= pivot) lowCheck = true;
            if (inputArray[high, 0] >= pivot) highCheck = true;

            if (!lowCheck && !highCheck) {
                temp[0] = inputArray[low, 0];
                temp[1] = inputArray[low, 1];

                inputArray[low, 0] = inputArray[high, 0];
                inputArray[low, 1] = inputArray[high, 1];

                inputArray[high, 0] = temp[0];
                inputArray[high, 1] = temp[1];
            }
            else {
                if (lowCheck) low++;
                if (highCheck) high--;
            }
            loopBreaker++;
            if (loopBreaker >= 1000) break;
        }
        if (high > startIndex) {
            temp[0] = inputArray[high, 0];
            temp[1] = inputArray[high, 1];

            inputArray[high, 0] = inputArray[startIndex, 0];
            inputArray[high, 1] = inputArray[startIndex, 1];

            inputArray[startIndex, 0] = temp[0];
            inputArray[startIndex, 1] = temp[1];

            tempPivot = high;
        } else high = startIndex;

        return high;
    }
}
