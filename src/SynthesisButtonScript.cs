/*
 * Asks the relic circle to synthesise the picked relics.
 */
using UnityEngine;

public class SynthesisButtonScript : MonoBehaviour
{
    public void GetTouched()
    {
        GameObject.Find("Circle").GetComponent<RelicCircle>().SynthesisItems();
    }
}
