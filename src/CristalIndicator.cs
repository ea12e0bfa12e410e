/*
 * Shows the current crystal count, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class CristalIndicator : MonoBehaviour
{
    void Update()
    {
        GetComponent<Text>().text = PlayerData.cristal.ToString();    
    }
}
