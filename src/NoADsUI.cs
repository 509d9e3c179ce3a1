/*
 * A popup that sells the remove-ads product. Show fills in the store price and keeps a close
 * callback. In the editor, NoADs grants the product directly. Otherwise it starts a purchase and
 * hooks this object's handlers onto the IAP manager's completion and failure events. Those
 * handlers unhook themselves, hide the progress overlay and fire the callback once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoADsUI : MonoBehaviour
{
    public Text textPrice;

    bool isAction;
    Action closeCallback;

    public bool IsEnable { get; private set; }
    void OnEnable()
    {
        IsEnable = true;
    }
    void OnDisable()
    {
        IsEnable = false;
    }

    void Update()
    {
        // Escape is not gated by isAction here, but Close returns early while a purchase is
        // pending.
        if (IsEnable && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Show(Action callback)
    {
        isAction = false;

        closeCallback = callback;

        if (textPrice != null)
        {
            textPrice.text = GameManager.Instance.iapManager.GetPrice(GameManager.Instance.NoADsSKU.getSKU());
        }
        gameObject.SetActive(true);
    }

    public void NoADs()
    {
        if (isAction) return;

        if (GameManager.Instance != null)
        {
            isAction = true;
            // In the editor no store is contacted: ads are removed and the callback fires at once.
            if (Application.isEditor)
            {
                GameManager.Instance.SetNoADs();

                if (closeCallback != null)
                {
                    closeCallback();
                    closeCallback = null;
                }

            }
            else if (GameManager.Instance.iapManager != null)
            {
                // Both handlers are added together, so whichever result arrives can remove both
                // and leave no stale subscription.
                GameManager.Instance.iapManager.completeIAPCallback += BuyCompleteCallback;
                GameManager.Instance.iapManager.failedIAPCallback += BuyFailedCallback;

                GameManager.Instance.ShowProgress(0f, null);
                GameManager.Instance.iapManager.PurchaseProduct(GameManager.Instance.NoADsSKU.getSKU());
            }
        }
        // The popup hides in every path, even while the purchase is still pending; the handlers
        // are plain delegates and still run on the inactive object.
        gameObject.SetActive(false);
    }

    public void Close()
    {
        if (isAction) return;
        isAction = true;

        if (closeCallback != null)
        {
            closeCallback();
            closeCallback = null;
        }
        gameObject.SetActive(false);
    }

    public void BuyCompleteCallback(string sku)
    {
        if (GameManager.Instance.iapManager != null)
        {
            GameManager.Instance.iapManager.completeIAPCallback -= BuyCompleteCallback;
            GameManager.Instance.iapManager.failedIAPCallback -= BuyFailedCallback;
        }

        // A completion for a different SKU still closes the popup but does not remove ads.
        if (GameManager.Instance.NoADsSKU.getSKU().Equals(sku))
        {
            GameManager.Instance.SetNoADs();
        }

        GameManager.Instance.HideProgress();

        if (closeCallback != null)
        {
            closeCallback();
            closeCallback = null;
        }

        // Clearing isAction unlocks Close and NoADs for the next use.
        if (isAction)
            isAction = false;
    }

    public void BuyFailedCallback(string sku)
    {
        if (GameManager.Instance.iapManager != null)
        {
            GameManager.Instance.iapManager.completeIAPCallback -= BuyCompleteCallback;
            GameManager.Instance.iapManager.failedIAPCallback -= BuyFailedCallback;
        }

        GameManager.Instance.HideProgress();

        if (closeCallback != null)
        {
            closeCallback();
            closeCallback = null;
        }

        if (isAction)
            isAction = false;
    }
}
