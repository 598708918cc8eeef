/*
 * Subscribes to purchase completion, storing a flag under the product id and hiding its boost
 * button. It polls every half second until the shop is available, then caches purchase info.
 */
using System.Collections;

using UnityEngine;
using Dordevel.Purchasing;


public class ShopInAppController : MonoBehaviour
{
	private IPurchaser _purchaser;
	
	private PurchaseInfo[] purchasesInfo;
	
	
	private void Awake()
	{
		_purchaser = Purchaser.Instance;

		_purchaser.OnBuyedAction += info =>
		{
			PlayerPrefs.SetInt(info.GooglePlayId, 1);
			PlayerPrefs.Save();
			
			UIViewController.Instance.HideBoostButton(info.GooglePlayId);
		};
		
		StartCoroutine(CheckForShopReady());
	}

	public string GetBoostPrice(int i)
	{
		if (purchasesInfo != null)
		{
			return purchasesInfo[i].PriceString;
		}

		// Prices read as empty until the cached info arrives.
		return string.Empty;
	}

	private IEnumerator CheckForShopReady()
	{
		while (!_purchaser.IsShopAvailable())
		{
			yield return new WaitForSeconds(.5f);
		}

		purchasesInfo = _purchaser.GetPurchasesInfo();
	}
}
