/*
 * Ticket shop popup: fills price labels from Setting.ticketPrices, toggles isWindowOpen with open
 * and close animations, and buys the product named by the clicked object.
 */
using UnityEngine;
using RealBasketball.Network;

public class TicketWidow : MonoBehaviour {

    public bool isWindowOpen;
    private PurchaseScript purchaseScript;
    public UILabel[] prices;

    void Start() {
        // Both named objects must exist in the scene when this runs.
        purchaseScript = GameObject.Find("Purchase").GetComponent<PurchaseScript>();
        purchaseScript.gameScript = GameObject.Find("GameScript").GetComponent<GameScript>();
        UpdatePrices();
    }

    void UpdatePrices() {
        foreach (UILabel label in prices) {
            // Drops the first six characters of the label's name to get the price key.
            var key = label.gameObject.name.Substring(6);
            if (Setting.ticketPrices.ContainsKey(key)) {
                label.text = Setting.ticketPrices[key];
            } else {
                Debug.Log("NOT FOUND:" + label.gameObject.name);
            }
        }
    }

    public void BtnCloseTicket() {
        isWindowOpen = false;
        GetComponent<Animation>().Play("popup_close");
    }

    public void BuyTicket(GameObject go) {
        MessageBox.EnableBlocker();
        // The blocker is raised first, and DisableBlocker is passed to BuyProduct.
        BackendServices.Instance.BuyProduct(go.name, MessageBox.DisableBlocker, null);
    }

    public void BtnOpenTicket() {
        isWindowOpen = true;
        GetComponent<Animation>().Play("popup_open");
    }
}
