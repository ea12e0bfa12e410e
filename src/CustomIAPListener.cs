/*
 * Grants crystals for completed in-app purchases. On Android, the receipt is first sent to a
 * validation server and crystals are granted only if the reply body is exactly true; on other
 * platforms they are granted at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class CustomIAPListener : MonoBehaviour
{
    public void IAPListen(Product product)
    {
        if (Application.platform == RuntimePlatform.Android)
            StartCoroutine(ValidateIAP(product));
        else
            GetItem(product);
    }

    IEnumerator ValidateIAP(Product product)
    {
        WWW wwwUrl = new WWW("http://www.game-server.example:3001/googleiap/receipt/validation?RawReceipt=" + product.receipt);
        // Waits for the request to finish before the reply is read.
        yield return wwwUrl;
        Debug.Log(wwwUrl.text);
        if (wwwUrl.text == "true")
        {
            GetItem(product);
        }
    }

    void GetItem(Product product)
    {
        // Each product id maps to a fixed crystal amount, and an unknown id grants nothing.
        switch (product.definition.id)
        {
            case "10cristal":
                PlayerData.cristal += 10;
                break;
            case "55cristal":
                PlayerData.cristal += 55;
                break;
            case "120cristal":
                PlayerData.cristal += 120;
                break;
            case "400cristal":
                PlayerData.cristal += 400;
                break;
            case "660cristal":
                PlayerData.cristal += 660;
                break;
        }
    }
}
