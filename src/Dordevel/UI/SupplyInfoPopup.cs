/*
 * Lists the warehouse stock as one icon-and-count row per supply type whose flower is already
 * unlocked at the player's level. Rows are made from supplyPrefab under content on Show, kept in
 * gameObjects, and destroyed on Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UI
{
	public class SupplyInfoPopup : AbstractPopup
	{
		[SerializeField]
		Transform content;
		[SerializeField]
		GameObject supplyPrefab;
		List<GameObject> gameObjects = new List<GameObject>();
		public override void Show(object[] args)
		{
			GridController.Instance.isAnyPopupShowed = true;

			foreach (var item in ResourceLoader.SupplyCounts)
			{
				var flower = ResourceLoader.FlowersDB.Where(x => x.Type == item.Key).FirstOrDefault();
				if (flower.OpenLevel <= ResourceLoader.Player.Level)
				{
					GameObject go = Instantiate(supplyPrefab, content);
					go.GetComponent<Image>().sprite = ResourceLoader.WarehouseIcons[item.Key];
					// The count label is looked up as the first child of the row prefab, so the
					// prefab must keep its Text there.
					go.transform.GetChild(0).GetComponent<Text>().text = item.Value.ToString();
					gameObjects.Add(go);
				}
			}
			base.Show(args);
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void Close()
		{
			GridController.Instance.isAnyPopupShowed = false;

			foreach (var item in gameObjects)
			{
				Destroy(item);
			}
			ScreenController.GoBack();
		}
	}
}
