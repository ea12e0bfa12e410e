/*
 * Runs in the editor as well, setting sizeDelta.y to 200 per child and stacking the children in
 * 200-unit rows whose centres start at y -100.
 */
using UnityEngine;


[ExecuteInEditMode]
public class AlignShopListEditor : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Vector2 temp = GetComponent<RectTransform>().sizeDelta;
        temp.y = this.transform.childCount * 200;
        GetComponent<RectTransform>().sizeDelta = temp;

        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).localPosition = new Vector2(716, -100-200*i);
        }
    }
}
