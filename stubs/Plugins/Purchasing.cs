/*
 * Stand-in for Unity IAP (UnityEngine.Purchasing), not the plugin itself: billing is not rebuilt.
 * An IAPButton asks Store.current, which answers unpaid, so the purchase fails and is logged. Only
 * test code gives it a store that answers paid.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public string receipt;
        public ProductDefinition definition;
    }

    public interface IStore
    {
        /// <summary>Charges for the product; false when it is not paid.</summary>
        bool Purchase(string productId, out string receipt);
    }

    public class UnpaidStore : IStore
    {
        public bool Purchase(string productId, out string receipt)
        {
            receipt = null;
            return false;
        }
    }

    public static class Store
    {
        public static IStore current = new UnpaidStore();
    }

    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        void Awake() => GetComponent<Button>().onClick.AddListener(PurchaseProduct);

        public void PurchaseProduct()
        {
            if (Store.current.Purchase(productId, out string receipt))
                onPurchaseComplete.Invoke(new Product { receipt = receipt, definition = new ProductDefinition { id = productId } });
            else
                Debug.Log("Purchase failed: " + productId + " (the store answered unpaid)");
        }
    }
}
