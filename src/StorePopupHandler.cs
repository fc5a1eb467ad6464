/*
 * Runs the store popup. It shows the hint count, hides the ad-free offer once it is owned and
 * rearranges the buttons to match. Purchases and restores go through UncleBill, and both flows
 * lock the scene with Loading and unlock it in their callbacks. A successful purchase, or a
 * restore that leaves the player rich, stops ads and hides the banner.
 */
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Store;
using PriveLio.Diagnostics;

public class StorePopupHandler : MonoBehaviour, IPopupWnd {
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    [SerializeField]
    private tk2dTextMesh hintNumLabel;

    [SerializeField]
    private GameObject adfreeBtn;

    [SerializeField]
    private Transform[] btnTfms;

    [SerializeField]
    private tk2dTextMesh[] priceLabel;

    /// <summary>
    /// This layout has the ad-free button shown. adfreeBtnPos pulls the first three buttons up, for
    /// example from 3.21 to 2.41, while the fourth stays at -3.06.
    /// </summary>
    Vector3[] originalBtnPos = new Vector3[] {   
        new Vector3(0f, 3.21f, -1f),       
        new Vector3(0f, 1.12f, -1f),       
        new Vector3(0f, -0.96f, -1f),       
        new Vector3(0f, -3.06f, -1f)
    };

    Vector3[] adfreeBtnPos = new Vector3[] {
        new Vector3(0f, 2.41f, -1f),       
        new Vector3(0f, 0.2f, -1f),       
        new Vector3(0f, -2f, -1f),       
        new Vector3(0f, -3.06f, -1f)

    };

	public void DoDataExchange() {
	}

	public void OnEnterPopup(object param) {
        RefreshUI();
	}

    void RefreshUI() {
        hintNumLabel.text = Wallet.GetItemCount("hint").ToString();

        bool isAdfree = Wallet.GetItemCount("adfree") > 0;
        adfreeBtn.SetActive(!isAdfree);

        // btnTfms must hold at least four transforms, in the same order as these tables.
        for (int i = 0; i < 4; ++i)
            btnTfms[i].localPosition = isAdfree ? adfreeBtnPos[i] : originalBtnPos[i];
    }

	public void OnLeavePopup() {
	}

    private void OnEscape() {
        BMSoundHelper.Play("button_back", false, 1f);
        Scene.ClosePopup("StorePopup", "close");
    }

    private void OnClickBtn_X() {
        OnEscape();
    }

    void RestoreItem(Action callback) {

        UncleBill.RestoreAllPurchases(items =>
        {
            if (items != null)
            {
                // A restored price ID is granted again only if it is a known non-consumable and
                // the wallet holds none of its first reward item; others are logged and skipped.
                foreach (string priceID in items)
                {
                    var item = Context.UncleBill.GetShopItemByPriceID(priceID);
                    if (item != null && item.consumable == false)
                    {
                        ShopItem.Package pkg = item.rewards[0];
                        InventoryItem inventoryItem = Wallet.Get(pkg.itemId);
                        if (inventoryItem == null || inventoryItem.count == 0)
                        {
                            UnityEngine.Debug.Log("UncleBill.UpdateInventory.. Restoring : " + item.name);
                            Wallet.Gain(item, "restore");
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("UncleBill.UpdateInventory Skipping Item : " + priceID);
                    }
                }
                // The restored flag is stored only when a list came back, and the callback runs
                // either way.
                PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
            }
            Platform.SafeCallback(callback);
        });

        // This runs right after the restore is requested; OnClickRestore's callback refreshes
        // again when the results arrive.
        RefreshUI();
    }
    
    void OnClickBuyItem(tk2dUIItem _item) {

        BMSoundHelper.Play("button_click", false, 1f);

        // The clicked button's object name is the shop item ID.
        ShopItem item = Context.UncleBill.GetShopItemByID(_item.transform.name);

        Debugger.Assert(item != null, "shopitem not found : " + _item.transform.name);

        Scene.Lock("Loading");
        
        StoreService.ProcessBuyItem(item, delegate(bool success) {
            if (success) {
                Context.AdManager.Stop();

                if (BannerAnchor.BannerActive)
                {
                    BannerAnchor.BannerActive = false;
                }

                Scene.ClosePopup("StorePopup", null);
            }
            // These run whether or not the purchase succeeded, pairing Unlock with the Lock above.
            RefreshUI();
            Scene.Unlock();
        });
    }

    void OnClickRestore() {
        BMSoundHelper.Play("button_click", false, 1f);
        Scene.Lock("Loading");

        RestoreItem(delegate
        {
            Scene.Unlock();
            RefreshUI();
            
            // stop AD when is rich!
            if (UncleBill.IsRich)
            {
                Context.AdManager.Stop();

                if (BannerAnchor.BannerActive)
                {
                    BannerAnchor.BannerActive = false;
                }

                // Requires a live PlaySceneHandler instance, whose UI is redrawn here.
                PlaySceneHandler.Instance.playSceneUI.Refresh();
            }
        });
    }
}
