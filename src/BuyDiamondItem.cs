/*
 * Displays one diamond pack with its name, amount and dollar price; selecting it logs an analytics
 * event and starts a store purchase for the pack's productId. ShopWidget creates one per
 * DiamondModel and calls Init.
 */
using UnityEngine;
using DG.Tweening;

public class BuyDiamondItem : MonoBehaviour {
    public UISprite diamondsSprite;
    public UILabel nameLabel;
    public UILabel diamondLabel;
    public UIButton buyButton;
    public UILabel costLabel;

    DiamondModel diamondModel;

    public void Init(DiamondModel diamondModel) {
        this.diamondModel = diamondModel;

        nameLabel.text = diamondModel.name;
        diamondLabel.text = diamondModel.diamonds.ToString("N0");
        costLabel.text = "$" + diamondModel.cost;

        SetupDiamondImage();
    }

    public void SetupDiamondImage() {
        // Keep the prefab's sprite when the atlas has none named diamondsName.
        if (diamondsSprite.atlas.GetSprite(diamondModel.diamondsName) != null) {
            diamondsSprite.spriteName = diamondModel.diamondsName;
        }
    }

    public void Select() {
        GoogleAnalytics.Client.SendEventHit ("IAP", "Buy : " + diamondModel.diamondsName, "Buy : " + diamondModel.diamondsName, 1);
        Main.instance.PurchaseAndroidStore(diamondModel.productId);
    }
}
