/*
 * Dialog that shows and hides a canvas group and reflects whether the remove-ads product is owned.
 * After a purchase it refreshes the button text. For the remove-ads product ID, it also turns off
 * ads and hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using TalreLia.Store.Purchase;

public class NoAdsDialog : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text purchaseButtonText;

    public void Show()
    {
        UpdatePremiumUI();
        canvasGroup.Show();
    }

    public void Hide()
    {
        canvasGroup.Hide();
    }

    public void OnPurchaseComplete(ProductInfo productInfo)
    {
        UpdatePremiumUI();

        if (productInfo.UnityProductId == "com.torvetro.swing.sling.removeads")
        {
            Advertising.RemoveAds(false);
            TalreLia.Ads.AdManager.Instance.HideBanner();
        }
    }

    private void UpdatePremiumUI()
    {
        bool hasProduct = Singletons.Instance.HasremoveadsProduct;
        // Only the owned case changes the text. Otherwise the text set in the scene is left as it
        // is.
        if (hasProduct)
        {
            purchaseButtonText.text = "Thank you!";
        }
    }
}
