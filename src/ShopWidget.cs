/*
 * Builds the shop list, with one VideoAdsShopItem per Main.instance.listVideoAdsShopModel entry
 * and one BuyDiamondItem per listDiamondModel entry, and shows the diamond balance. The balance
 * label is filled once in OnInitProcess and then refreshed through Main's UpdateDiamond event,
 * which OnExitComplete unsubscribes.
 */
using UnityEngine;
using DG.Tweening;

public class ShopWidget : AbstractWidget {
    public UIGrid grid;
    public UIScrollView scrollView;

    public GameObject diamondItemPrefab;
    public GameObject videoItemPrefab;

    public UILabel diamondLabel;

    public override void OnInitProcess() {
        CreateVideoAdsShopItem();
        CreateDiamondItem();
        // The grid is laid out once after both kinds of items have been added.
        grid.repositionNow = true;

        // Fills the label immediately, since the event only fires on later changes.
        UpdateDiamond();

        Main.instance.UpdateDiamond += UpdateDiamond;
    }

    private void CreateVideoAdsShopItem() {
        foreach (VideoAdsShopModel videoAdsShopModel in Main.instance.listVideoAdsShopModel) {
            GameObject videoItemGo = NGUITools.AddChild(grid.gameObject, videoItemPrefab);

            VideoAdsShopItem videoAdsShopItem = videoItemGo.GetComponent<VideoAdsShopItem>();
            videoAdsShopItem.Init(videoAdsShopModel);
        }
    }

    private void CreateDiamondItem() {
        foreach (DiamondModel diamondModel in Main.instance.listDiamondModel) {
            GameObject diamondItemGo = NGUITools.AddChild(grid.gameObject, diamondItemPrefab);

            BuyDiamondItem buyDiamondItem = diamondItemGo.GetComponent<BuyDiamondItem>();
            buyDiamondItem.Init(diamondModel);
        }
    }

    private void UpdateDiamond()
    {
        diamondLabel.text = Main.instance.HumanReadableValueCount(Main.instance.userData.diamond);
    }

    public override void OnExitComplete() {
        Main.instance.UpdateDiamond -= UpdateDiamond;
    }
}
