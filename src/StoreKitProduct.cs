/*
 * Holds one store product's fields; ToString joins them as id, title, price currency, description.
 */
using UnityEngine;

public struct StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string price;
	public string currencyCode;
	public string description;
	
	public override string ToString()
	{
		return string.Format ("{0}, {1}, {2} {3}, {4}", productIdentifier, title, price, currencyCode, description);
	}
}
