/*
 * Connects Unity scripts to native iOS in-app purchase functions and passes native results on to
 * C# events. Init gives native code the product ID list and this object's name, and later
 * purchases refer to a product by its position in that list. Native code reports back through the
 * private On methods, which may show an alert and then raise the matching event.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class iOSEasyPay : MonoBehaviour {

	////////////////////////////////////////
	// extern for iOSEasyPay.mm book with DllImport
	[DllImport("__Internal")] private static extern void iOSEasyPay_Init(string objectName, string[] productIDs, int count);
	[DllImport("__Internal")] private static extern bool iOSEasyPay_CanPayment();
	[DllImport("__Internal")] private static extern void iOSEasyPay_PurchaseWithProductID(string productID);
	[DllImport("__Internal")] private static extern void iOSEasyPay_RestorePurchased();
	[DllImport("__Internal")] public static extern void iOSEasyPay_ShowAlert(string title, string message);

	////////////////////////////////////////
	// callbacks
	public delegate void OnWarningEventHandler(string message);
	public event OnWarningEventHandler OnWarningEvent;
	
	public delegate void OnErrorEventHandler(string message);
	public event OnErrorEventHandler OnErrorEvent;
	
	public delegate void OnPurchasedEventHandler(int productIndex, string productID);
	public event OnPurchasedEventHandler OnPurchasedEvent;
	
	public delegate void OnRestoredEventHandler(string productID);
	public event OnRestoredEventHandler OnRestoredEvent;
	
	public delegate void OnFailedEventHandler(string message);
	public event OnFailedEventHandler OnFailedEvent;
	
	////////////////////////////////////////
	// interfaces
	private string[] mProductIDs = null;
	/// <summary>
	/// Holds the index from the last PurchaseAtIndex call that reached native code. OnPurchased
	/// reports it with whatever product ID arrives, so the two match only when one purchase is
	/// pending.
	/// </summary>
	private int      mPurchsedIndex = 0;
	
	/// <summary>
	/// Must run before PurchaseAtIndex, which reads mProductIDs. A null array throws at
	/// productIDs.Length.
	/// </summary>
	public void Init(string[] productIDs){
		mProductIDs = productIDs;
		iOSEasyPay_Init(gameObject.name, productIDs, productIDs.Length);
	}
	
	public bool CanPayment{
		get{
			return iOSEasyPay_CanPayment();
		}
	}
	
	public void PurchaseAtIndex(int index){
		// When payments are unavailable, nothing happens and no callback follows. The index must
		// fall within the array given to Init: for example, index 2 of three IDs selects the
		// third.
		if(iOSEasyPay_CanPayment()){
			mPurchsedIndex = index;
			iOSEasyPay_PurchaseWithProductID(mProductIDs[mPurchsedIndex]);
		}	
	}
	
	public void RestorePurchasedHistory(){
		iOSEasyPay_RestorePurchased();
	}
	
	////////////////////////////////////////
	// Activities will be called from native layer
	void OnWarning(string w){
		if(OnWarningEvent != null)
			OnWarningEvent(w);
	}
	
	void OnError(string e){
		if(OnErrorEvent != null)
			OnErrorEvent(e);
	}
	
	void OnPurchased(string w){
		// The fixed alert is requested before subscribers run.
		iOSEasyPay_ShowAlert("Thank you!", "Purchased Successfully.");
		if(OnPurchasedEvent != null)
			OnPurchasedEvent(mPurchsedIndex, w);
	}
	
	void OnRestored(string w){
		iOSEasyPay_ShowAlert("Thank you!", "Your purchased will restored.");
		if(OnRestoredEvent != null)
			OnRestoredEvent(w);
	}
	
	void OnFailed(string w){
		iOSEasyPay_ShowAlert("Failed", w);
		if(OnFailedEvent != null)
			OnFailedEvent(w);
	}
}
