/*
 * On iPhone only, Start adds the purchase plugin component, subscribes logging handlers to its
 * five events and initializes it with three product ids. The on-screen buttons then buy a product
 * by its position in that array or restore past purchases. Results come back only through the
 * events, and the handlers just write them to the log.
 */
using UnityEngine;

public class PurchaseSample : MonoBehaviour
{
    iOSEasyPay m_payPlug;

    void Start ()
    {
        // 购买与恢复
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            m_payPlug = this.gameObject.AddComponent<iOSEasyPay> ();
            m_payPlug.OnErrorEvent += new iOSEasyPay.OnErrorEventHandler (this.HandlePayPlugOnErrorEvent);
            m_payPlug.OnWarningEvent += new iOSEasyPay.OnWarningEventHandler (this.HandlePayPlugOnWarningEvent);
            m_payPlug.OnFailedEvent += new iOSEasyPay.OnFailedEventHandler (this.HandlePayPlugOnFailedEvent);
            m_payPlug.OnRestoredEvent += new iOSEasyPay.OnRestoredEventHandler (this.HandlePayPlugOnRestoredEvent);
            m_payPlug.OnPurchasedEvent += new iOSEasyPay.OnPurchasedEventHandler (this.HandlePayPlugOnPurchasedEvent);

            // The buttons pass 0, 1 and 2 to PurchaseAtIndex, the positions in this array.
            string[] produs = { "BuyTestItem1", "BuyTestItem2", "BuyTestItem3" };
            m_payPlug.Init (produs);
        }
    }

    /// <summary>
    /// The plugin supplies the product index together with the receipt, and both are only logged.
    /// </summary>
    void HandlePayPlugOnPurchasedEvent (int productIndex, string receipt)
    {
        Debug.Log ("productIndex:" + productIndex + "\nreceipt:" + receipt);
    }

    void HandlePayPlugOnRestoredEvent (string receipt)
    {
        Debug.Log ("receipt:" + receipt);
    }

    void HandlePayPlugOnFailedEvent (string error)
    {
        Debug.Log ("failed:" + error);
    }
       
    void HandlePayPlugOnWarningEvent (string warning)
    {
        Debug.Log ("warning:" + warning);
    }

    void HandlePayPlugOnErrorEvent (string error)
    {
        Debug.Log ("error:" + error);
    }


    void OnGUI ()
    {
        // Each button is 500 pixels wide and centred, and the buttons are stacked 100 pixels apart
        // from y=5; on a 1080-wide screen, x is 290.
        if (GUI.Button (new Rect ((Screen.width - 500) / 2, 5, 500, 90), "Item1")) {
            // The platform test comes first, so off iPhone the && stops before reading m_payPlug,
            // which Start never assigns there.
            if (Application.platform == RuntimePlatform.IPhonePlayer && m_payPlug.CanPayment) {
                m_payPlug.PurchaseAtIndex(0);
            }
        }
        if (GUI.Button (new Rect ((Screen.width - 500) / 2, 105, 500, 90), "Item2")) {
            if (Application.platform == RuntimePlatform.IPhonePlayer && m_payPlug.CanPayment) {
                m_payPlug.PurchaseAtIndex(1);
            }
        }
        if (GUI.Button (new Rect ((Screen.width - 500) / 2, 205, 500, 90), "Item3")) {
            if (Application.platform == RuntimePlatform.IPhonePlayer && m_payPlug.CanPayment) {
                m_payPlug.PurchaseAtIndex(2);
            }
        }
        if (GUI.Button (new Rect ((Screen.width - 500) / 2, 305, 500, 90), "Restore")) {
            if (Application.platform == RuntimePlatform.IPhonePlayer && m_payPlug.CanPayment) {
                m_payPlug.RestorePurchasedHistory();
            }
        }
    }

}
