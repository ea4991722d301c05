/*
 * A purchase passes OnPurchaseResult to Billing.Purchase as its callback. A paid answer finds the
 * product in skuList by _id, adds its coins and may set an ads-free flag, then refreshes the coin
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WellaVik.BB
{
	/// <summary>
	/// The store's coin packs, bought through the billing service. Only a paid answer grants.
	/// </summary>
	public class IABController : MonoBehaviour
	{
		[Serializable]
		public class SkuItem
		{
			public string _id;
			public int coins;
			public bool isAdsFree;
		}

		public static IABController _instance;

		public List<SkuItem> skuList = new List<SkuItem> ();

		void Awake ()
		{
			_instance = this;
		}

		public void PurchaseProduct (string productId)
		{
			Billing.Purchase (productId, OnPurchaseResult);
		}

		void OnPurchaseResult (string productId, bool isPaid)
		{
			if (!isPaid) {
				ExternalParties._obj.ShowToastMessage ("Purchase Not Completed");
				return;
			}
			SkuItem item = skuList.Find (s => s._id == productId);
			// Utils.AddCoins also updates the HUD and store coin texts, so no separate refresh of
			// the total is needed here.
			Utils.AddCoins (item.coins);
			if (item.isAdsFree) {
				// An ads-free pack that also gives coins sets IsCoinsAndAdsFree, and one with zero
				// coins sets IsAdsFree; for example, 500 coins with isAdsFree sets
				// IsCoinsAndAdsFree.
				PlayerPrefs.SetInt (item.coins > 0 ? "IsCoinsAndAdsFree" : "IsAdsFree", 1);
			}
			ExternalParties._obj.ShowToastMessage ("Purchase Successful");
			UIManager._obj.RefreshMoreCoinScreen ();
		}
	}
}
