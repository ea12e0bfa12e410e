/*
 * Relays one refresh call to every subscribed shop button. CallUpdateStatus needs at least one
 * subscriber, since UpdateStatus is otherwise null.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShopManager : MonoBehaviour
{
    public delegate void shopButtonDelegate();
    public shopButtonDelegate UpdateStatus;

    public void CallUpdateStatus()
    {
        UpdateStatus();
    }
}
