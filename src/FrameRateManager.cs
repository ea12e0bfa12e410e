/*
 * Asks Unity to run at 60 frames per second from Awake onward.
 */
using UnityEngine;

public class FrameRateManager : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 60;   
    }
}
