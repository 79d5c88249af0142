/*
 * Stand-in for Unity IAP (UnityEngine.Purchasing; billing, not rebuilt). No store can be reached
 * here: CodelessIAPStoreListener.Instance is null, so no price is known and nothing is bought.
 * An IAP button only holds the product id that the game gives it.
 */
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        public string productId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
    }

    public class Product
    {
        public ProductMetadata metadata { get; } = new ProductMetadata();
    }

    public class CodelessIAPStoreListener
    {
        /// <summary>The store's listener; null while no store answers, as here.</summary>
        public static CodelessIAPStoreListener Instance { get { return null; } }

        /// <summary>Never reached here: with no store there is no listener to ask.</summary>
        public Product GetProduct(string productId) { return null; }
    }
}
