/*
 * Shows floating "+money" texts. Each one is taken from ObjectPooler, placed on "Canvas" above a
 * world point, and queued. Once the queue holds more than 30, the oldest is handed back to the
 * pool or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class EarnMoneyEffectManager : MonoBehaviour
{
    private Queue<GameObject> earnMoneyObjects;
    public static EarnMoneyEffectManager instance;

	// Use this for initialization
	void Start ()
    {
        instance = this;
        earnMoneyObjects = new Queue<GameObject>();
	}

    public void DequeueObjects()
    {
        earnMoneyObjects.Dequeue();
    }

    public void InstantiateMoney(string str, Vector3 position)
    {
        GameObject canvasText = ObjectPooler.instance.Instantiate("earnMoneyEffect");
        canvasText.transform.SetParent(GameObject.Find("Canvas").transform);
        canvasText.transform.localPosition = Camera.main.WorldToScreenPoint(position + new Vector3(0, 0.6f, 0));
        // WorldToScreenPoint measures pixels from the bottom-left corner. Subtracting half the
        // screen makes it an offset from the centre, so on a 1920x1080 screen (960,540) becomes
        // (0,0).
        canvasText.transform.localPosition -= new Vector3(Screen.width / 2, Screen.height/2, 0);
        canvasText.transform.localScale = new Vector3(1, 1, 1);
        canvasText.GetComponent<Text>().text = str;

        earnMoneyObjects.Enqueue(canvasText);
        if (earnMoneyObjects.Count > 30)
        {
            GameObject dequeueObject = earnMoneyObjects.Dequeue();
            // When the pool does not take the object back, it is destroyed instead.
            if(!ObjectPooler.instance.ReturnThePrefab(dequeueObject))
            {
                Destroy(dequeueObject);
            }
        }
    }
}
