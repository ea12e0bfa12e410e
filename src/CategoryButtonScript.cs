/*
 * Makes a row of category buttons behave as tabs: touching one shows its list and marks its
 * button, while the other lists are hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CategoryButtonScript : MonoBehaviour
{
    public int categoryId;
    public Sprite originSprite;
    public Sprite selectedSprite;
    public GameObject[] CategoryLists;
    GameObject[] CategoryButtons;
    // Start is called before the first frame update
    void Start()
    {
        // The buttons are the children of the Category object in order, so child i pairs with
        // CategoryLists[i].
        CategoryButtons = new GameObject[GameObject.Find("Category").transform.childCount];
        for (int i = 0; i < GameObject.Find("Category").transform.childCount; i++)
        {
            CategoryButtons[i] = GameObject.Find("Category").transform.GetChild(i).gameObject;
        }
        originSprite = GetComponent<Image>().sprite;
        // Button 0 selects itself at start, so the first category is open by default.
        if(categoryId == 0)
        {
            GetButtonTouched(null);
        }
    }

    public void GetButtonTouched(BaseEventData ev)
    {
        for (int i = 0; i < CategoryLists.Length; i++)
        {
            if (categoryId != i)
            {
                CategoryLists[i].SetActive(false);
                // The other buttons receive this button's originSprite, so all buttons are
                // expected to share one unselected sprite.
                CategoryButtons[i].GetComponent<Image>().sprite = originSprite;
            }
            else
            {
                CategoryLists[i].SetActive(true);
                CategoryButtons[i].GetComponent<Image>().sprite = selectedSprite;
            }
        }
    }
}
