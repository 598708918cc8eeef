/*
 * Builds and runs a flower seed shop. Init pairs each button object in shopButtonsGO, in order,
 * with the flower that has the next lowest OpenLevel. Each button shows either a coin icon and
 * price or a star icon and the level it needs. shopButtons and shopButtonsGO share indices, so
 * entry i always describes button i. UpdateShopState and UpdatePriceState refresh those buttons.
 * BuySeed charges coins and spawns a flower on a cell chosen by tutorial progress. Init must run
 * first, because UpdatePriceState does nothing until then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
	[SerializeField] private Sprite coin;
	[SerializeField] private Sprite star;
	
	[SerializeField] private UIViewController uiviewcontroller;
    [SerializeField] private GridController gridController;
	[SerializeField] private List<GameObject> shopButtonsGO;
	
	private List<shopButton> shopButtons = new List<shopButton>();
	
	private bool isInited;

	private readonly Color32 noMoneyColor = new Color32(233,24,45,255);
	private readonly Color enoughMoneyColor = Color.white;
	public void Init()
    {
        List<FlowerSO> shoplist = new List<FlowerSO>(ResourceLoader.FlowersDB);
		for (int i = 0; i < shopButtonsGO.Count; i++)
        {
	        var lowestLevelFlower = shoplist.OrderBy(x => x.OpenLevel).First();

	        // A flower counts as open when the player's level equals or exceeds its OpenLevel, so
	        // level 3 opens OpenLevel 3.
	        var buttonState = ResourceLoader.Player.Level >= lowestLevelFlower.OpenLevel ? ShopButtonState.open : ShopButtonState.closed;
	        shopButtons.Add(new shopButton
	        {
		        Type = lowestLevelFlower.Type,
		        ShopBunttonState = buttonState
	        });

			if (shopButtons[i].ShopBunttonState == ShopButtonState.open)
			{
                // Open buttons hide child 0, show the coin sprite on child 1 and put the price
                // text on child 2.
                shopButtonsGO[i].transform.GetChild(0).gameObject.SetActive(false);
				shopButtonsGO[i].transform.GetChild(1).GetComponent<Image>().sprite = coin;
				shopButtonsGO[i].transform.GetChild(2).GetComponent<Text>().text = ResourceLoader.FlowerShopCost.Where(x => x.Key == lowestLevelFlower.Type).First().Value.ToString();
				shopButtonsGO[i].GetComponent<Button>().interactable = true;
			}
			else
			{
				// Closed buttons keep child 0 and their scene interactable setting, and show the
				// required level instead of a price.
				shopButtonsGO[i].transform.GetChild(1).GetComponent<Image>().sprite = star;
				shopButtonsGO[i].transform.GetChild(2).GetComponent<Text>().text = lowestLevelFlower.OpenLevel.ToString();
			}

            shoplist.Remove(lowestLevelFlower);
        }

        // The flag must be set before UpdatePriceState, which returns early while it is false.
        isInited = true;
        UpdatePriceState();
    }

    public void UpdatePriceState()
    {
        if (!isInited)
        {
            return;
        }

        for (int i = 0; i < shopButtons.Count; i++)
        {
            if (shopButtons[i].ShopBunttonState == ShopButtonState.open)
            {
                // Price text turns red only when coins are strictly below the cost, so 50 coins
                // for a cost of 50 stays white.
                if (ResourceLoader.Player.Coins < ResourceLoader.FlowerShopCost[shopButtons[i].Type])
                {
                    shopButtonsGO[i].transform.GetChild(2).GetComponent<Text>().color = noMoneyColor;
                }
                else
                {
                    shopButtonsGO[i].transform.GetChild(2).GetComponent<Text>().color = enoughMoneyColor;
                }
            }
        }
    }

    public void UpdateShopState()
    {
        // Collects every flower unlocked at the current level, including flowers whose buttons are
        // already open.
        List<FlowerSO> flowers = ResourceLoader.FlowersDB.Where(x => x.OpenLevel <= ResourceLoader.Player.Level).ToList();
        for (int i = 0; i < flowers.Count(); i++)
        {
            for (int k = 0; k < shopButtons.Count; k++)
            {
                if (flowers[i].Type == shopButtons[k].Type)
                {
                    // Only buttons still closed are changed, so repeated calls leave open buttons
                    // alone.
                    if (shopButtons[k].ShopBunttonState == ShopButtonState.closed)
                    {
                        shopButton sb = shopButtons[k];
                        sb.ShopBunttonState = ShopButtonState.open;
                        // Putting the updated entry back at index k keeps the list aligned with
                        // shopButtonsGO.
                        shopButtons.RemoveAt(k);
                        shopButtons.Insert(k, sb);

                        shopButtonsGO[k].transform.GetChild(0).gameObject.SetActive(false);
                        shopButtonsGO[k].transform.GetChild(1).GetComponent<Image>().sprite = coin;
                        shopButtonsGO[k].transform.GetChild(2).GetComponent<Text>().text = ResourceLoader.FlowerShopCost.Where(x => x.Key == flowers[i].Type).First().Value.ToString();
                        shopButtonsGO[k].GetComponent<Button>().interactable = true;
                    }
                }
            }
        }
        
        // Recolours prices, including those of newly opened buttons.
        UpdatePriceState();
    }

    /// <summary>
    /// button must be one of shopButtonsGO, because IndexOf maps it to its shopButtons entry.
    /// </summary>
    public void BuySeed(GameObject button)
    {
        if (ResourceLoader.Player.Coins >=
            ResourceLoader.FlowerShopCost[shopButtons[shopButtonsGO.IndexOf(button)].Type])
        {
            Cell cell;
        
            var curTutor = (int)TutorialController.Instance.GetTutorProgressEnum();

            // Progress above start2Stage up to and including seedBuyed uses the second tutorial
            // cell. Progress at or below start2Stage uses the first. Anything later uses a random
            // empty cell.
            if (curTutor > (int)TutorStepType.start2Stage && curTutor <= (int)TutorStepType.seedBuyed)
            {
                cell = gridController.GetSecondTutorCell();
            }
        
            else if (curTutor <= (int) TutorStepType.start2Stage)
            {
                cell = gridController.GetTutorCell();
            }
            else
            {
                cell = gridController.GetRandomEmptyCell();
            }
        
            // With no cell, no coins are taken and nothing spawns.
            if (cell != null)
            {
                ResourceLoader.Player.Coins -= ResourceLoader.FlowerShopCost[shopButtons[shopButtonsGO.IndexOf(button)].Type];
                
                // New flowers start at level 1 unless a stored flag raises them to level 2.
                int startLevel = 1; 
                // The upgraded-pot purchase or boost gives a level-2 pot. Owning both still gives 2.
                if (PlayerPrefs.GetInt(_define.UpgradedPotInApp, 0) == 1 || PlayerPrefs.GetInt(_define.BoostedUpdatedPot, 0) == 1)
                {
	                startLevel = 2;
                }

                Flower newFlower =
                    new Flower(ResourceLoader.CreateFlower(shopButtons[shopButtonsGO.IndexOf(button)].Type, startLevel), 0, 0, false);
                
                // The flower occupies just the one chosen cell.
                newFlower.StandedCells = new[] {cell};
                
                gridController.SpawnObjectAtCell(cell, newFlower);
                
                SoundController.Instance.PlaySound(_define.PotPurchased);
                
                uiviewcontroller.UpdateCoinsNum();
            }

            // These tutorial steps finish even when no cell was found.
            if (curTutor > (int) TutorStepType.start2Stage && curTutor <= (int) TutorStepType.seedBuyed)
            {
                TutorialController.Instance.FinishStep_4_1();
            }

            if (curTutor <= (int) TutorStepType.start2Stage)
            {
                TutorialController.Instance.FinishStep_1_2();
            }
        }
        else
        {
            // Without enough coins, only the failure sound plays.
            SoundController.Instance.PlaySound(_define.PotFailed);
        }
    }
}
