/*
 * Purchase confirmation dialogue that extends the base panel with a product. SetStringKeys stores
 * the keys and the product, and UpdatePanelInfo then rewrites the message with the product's name,
 * price and image. Opening and closing the panel are broadcast as store events.
 */
using UnityEngine;


public class PurchaseConfirmationDialoguePanel : ConfirmationDialoguePanel
{
    public UITexture productTexture;
    private SnakeStore.StoreProduct storeProduct;

    /// <summary>
    /// Sets the panel's info using the provided localization keys.
    /// </summary>
    public void SetStringKeys (string titleKey, string messageKey, string acceptKey, string rejectKey, SnakeStore.StoreProduct storeProduct)
    {
        this.titleKey   = titleKey;
        this.messageKey = messageKey;
        this.acceptKey  = acceptKey;
        this.rejectKey  = rejectKey;
        // The product must be set before the panel updates, because UpdatePanelInfo reads it.
        this.storeProduct = storeProduct;
    }

    protected override void UpdatePanelInfo ()
    {
        base.UpdatePanelInfo();

        string suffix = string.Empty;
        // Prices not in real currency get the localized candy word appended, so the price string
        // is followed by a space and that word.
        if (!storeProduct.realCurrency)
        {
            suffix = " " + Language.Get("GENERAL_CANDY");
        }
        // The message text receives the product name as argument 0 and the price with its suffix
        // as argument 1.
        messageLabel.text = string.Format(Language.Get(messageKey), storeProduct.GetProductName(), storeProduct.GetPriceStr() + suffix);
        productTexture.mainTexture = storeProduct.productTexture;
    }


    protected override void OnActivate ()
    {
        EventManager.Broadcast("SNAKE.STORE_PURCHASE_CONFIRMATION_PANEL_OPENED");
    }


    protected override void PostDeactivate ()
    {
        EventManager.Broadcast("SNAKE.STORE_PURCHASE_CONFIRMATION_PANEL_CLOSED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
