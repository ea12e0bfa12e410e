/*
 * Persists the game state with SaveGame under the key "playerData". A persistent singleton loads
 * the state once per run, then saves every 10 seconds while flashing a "SavedText" label, and
 * starts RelicManager after any load.
 */
using UnityEngine;
using BayatGames.SaveGameFree;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SaveManager : MonoBehaviour {
    /// <summary>
    /// Static, so loading happens once per application run even if another SaveManager is created.
    /// </summary>
    public static bool isLoaded = false;
    public static SaveManager singletone;
    public GameObject savingText, SystemObject;

    void Awake() {
        if (singletone == null) {
            DontDestroyOnLoad(gameObject);
            singletone = this;
            if (isLoaded == false) {
                LoadData();
                isLoaded=true;
            }
            StartCoroutine(AutoSaveRoutine());
        } else {
            Destroy(gameObject);
        }

        // Runs on the kept copy and on a duplicate alike, after any load. RelicManager's own
        // singleton check handles the extra copy.
        SystemObject.GetComponent<RelicManager>().StartBySaveManagerScript();
    }

    private IEnumerator AutoSaveRoutine() {
        while(true) {
            // Saves every 10 seconds, for as long as the coroutine runs.
            yield return new WaitForSeconds(10);
            
            StartCoroutine(TextAlpha());
            SaveData();
        }
    }
    /// <summary>
    /// Finds the label by name each time, since the scene may have changed. If it is found, the
    /// label is shown fully opaque for 1 second, then fades by 0.02 alpha per frame, reaching
    /// transparent in about 50 frames.
    /// </summary>
    private IEnumerator TextAlpha() {
        savingText = GameObject.Find("SavedText");
        if(savingText!=null) {
            Color col = savingText.GetComponent<Text>().color;
            col.a = 1;
            savingText.GetComponent<Text>().color = col;

            yield return new WaitForSeconds(1);

            for(int i = 0; col.a > 0; i++) {
                col.a -= 0.02f;
                if(savingText!=null) savingText.GetComponent<Text>().color = col;
                yield return null;
            }
        }
    }

    public static void SaveData() {
        // Saves whatever a new MainSave holds.
        SaveGame.Save<MainSave>("playerData", new MainSave());
    }

    public static void LoadData() {
        // The constructed MainSave is discarded, so the effect of loading lives in that
        // constructor.
        new MainSave(SaveGame.Load<MainSave>("playerData"));
    }

    /// <summary>
    /// Returns a new array of exactly outputLength, truncating longer input and padding with blank;
    /// 3 loaded values and a length of 5 give the values followed by two blanks. Null input gives
    /// all blanks.
    /// </summary>
    public static T[] LoadArray<T>(T[] loadArray, int outputLength, T blank){
        T[] outputArray = new T[outputLength];

        if(loadArray != null) {
            for(int i=0;i<outputLength;i++) {
                if(i < loadArray.Length) outputArray[i] = loadArray[i];
                else outputArray[i] = blank;
            }
        }
        else {
            for (int i = 0; i < outputLength; i++) {
                outputArray[i] = blank;
            }
        }
        
        return outputArray;
    }

    /// <summary>
    /// Null input gives an empty list.
    /// </summary>
    public static List<T> LoadArrayAsList<T>(T[] inputArray) {
        if(inputArray == null) return new List<T>();

        List<T> outputList = new List<T>();
        for(int i=0;i<inputArray.Length;i++) {
            outputList.Add(inputArray[i]);
        }

        return outputList;
    }

}
