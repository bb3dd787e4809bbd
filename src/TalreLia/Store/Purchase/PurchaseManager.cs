/*
 * Answers ownership by asking the billing SDK's InAppPurchasing.IsProductOwned.
 */
using EasyMobile;

namespace TalreLia.Store.Purchase
{
    public class PurchaseManager : SettingsObject<PurchaseManager>
    {
        public bool HasProduct(string productId)
        {
            return InAppPurchasing.IsProductOwned(productId);
        }
    }
}
