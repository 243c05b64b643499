/*
 * Shows the full-version purchase popup. Init registers the button handlers, a dark backdrop and
 * the back key. Buy Now checks that the network is reachable, starts the store purchase behind a
 * loading popup and closes this popup. Later, or the back key, only plays a tap sound and closes
 * the popup. The purchase result is not handled in this class.
 */
using UnityEngine;

public class BuyFullVersionGUI : GUIPopup 
{
	public UIButton btn_buy_now;
    public UIButton btn_later;

    private IAPProduct _product;

    public void Init()
    {
        _product = PluginManager.iap.GetIAPProduct(eIAP.FullVersion);

        InitLabels();
        InitButtons();
        BlackGUIBehind();
        InitBackButton(OnLater);
    }

    private void InitLabels()
    {
        RefreshProduct();
    }

    private void InitButtons()
    {
        // Both handlers act on TAP or RELEASE, and only when the button has release enabled.
        btn_buy_now.SetInputDelegate(OnBtn_BuyNow_Input);
        btn_later.SetInputDelegate(OnBtn_Later_Input);
    }

    public void RefreshProduct()
    {
    }

    private void OnBtn_BuyNow_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
               
                OnBuyNow();
                break;
        }
    }

    private void OnBuyNow()
    {
        // When offline, only an info popup appears and this popup stays open, so the player can
        // retry.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CGame.popupLayer.ShowInfoPopupGUI("Please, check your internet connection!");
            return;
        }

        // The loading popup is shown before the purchase starts, and this popup closes right after
        // the request, without waiting for the store's answer.
        CGame.popupLayer.ShowPurchaseLoadingGUI();
        PluginManager.iap.PurchaseProduct(eIAP.FullVersion);

        SoundManager.Instance.PlayGUITap();
        CGame.popupLayer.CloseBuyFullVersionGUI();
    }

    private void OnBtn_Later_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnLater();
                break;
        }
    }

    private void OnLater()
    {
        SoundManager.Instance.PlayGUITap();
        CGame.popupLayer.CloseBuyFullVersionGUI();
    }
}
