/*
 * Handles the two-tap purchase of locked grid cells on touch screens. A first completed tap marks
 * a buyable cell as tapped, and a second tap on the same cell buys it when the player has enough
 * coins. Dragging cancels the touch, and touching elsewhere reverts a previously tapped cell. A
 * purchase deducts coins, registers the cell with GridController, updates the UI and opens the
 * next cells for sale.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyingCellController : MonoBehaviour
{
    /// <summary>
    /// Cell under the current touch, set when the touch begins and cleared when it ends or moves.
    /// </summary>
    private Cell touchedCell;
    private Vector3 posMouse;

    /// <summary>
    /// Cell left in the tapped state by an earlier touch, kept so it can be reverted when another
    /// spot is touched.
    /// </summary>
    private Cell clickedToBuyCell;
    void Update()
    {
        // The 2D raycast uses only x and y, so this tests which collider lies under the first
        // touch point.
        posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        posMouse.z = 10;

        if (Input.touchCount > 0)
        {
            // While any popup is open, touches are ignored and no cell changes state.
            if (GridController.Instance.isAnyPopupShowed)
                return;
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                RaycastHit2D hit = Physics2D.Raycast(posMouse, Vector3.forward);

                if (hit.collider != null && hit.collider.GetComponent<Cell>() != null)
                {
                    if (hit.collider.GetComponent<Cell>().GetState() == CellState.readytobuy ||
                        hit.collider.GetComponent<Cell>().GetState() == CellState.tappedtobuy)
                    {
                        touchedCell = hit.collider.GetComponent<Cell>();                        
                    }
                }
                // Touching anything other than the pending tapped cell, including empty space,
                // returns that cell to readytobuy, so at most one cell shows the tapped price.
                if (clickedToBuyCell != null && clickedToBuyCell != touchedCell)
                {
                    clickedToBuyCell.SetState(CellState.readytobuy);
                    clickedToBuyCell = null;
                }
            
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Movement treats the touch as a drag rather than a tap, so the cell goes back to
                // readytobuy and nothing is bought when the touch ends.
                if (touchedCell != null)
                {
                    touchedCell.SetState(CellState.readytobuy);
                    touchedCell = null;
                }
            }


            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (touchedCell != null)
                {
                    if (touchedCell.GetState() == CellState.readytobuy) // если клетка не была нажата - делаем ее нажатой
                    {
                        touchedCell.SetState(CellState.tappedtobuy);
                        clickedToBuyCell = touchedCell;
                    }
                    else if (touchedCell.GetState() == CellState.tappedtobuy) // если клетка нажата - покупаем ее
                    {
                        // The price check allows equality. For example, a price of 50 with 50
                        // coins buys the cell and leaves 0.
                        if (touchedCell.GetCellPrice() <= ResourceLoader.Player.Coins)
                        {
                            // The analytics event is sent before coins are deducted, and it
                            // records the price and the player level.
                            Amplitude.Instance.logEvent(_define.FloorUpgradeData, new Dictionary<string, object>()
                               {
                                   { _define.FloorPurchase, touchedCell.GetCellPrice() },
                                   { _define.PlayerLevel, ResourceLoader.Player.Level},
                               });
                            ResourceLoader.Player.Coins -= touchedCell.GetCellPrice();
                            GridController.Instance.AddCellToFreeList(touchedCell);
                            UIViewController.Instance.UpdateCoinsNum();
                            touchedCell.SetState(CellState.open);
                            SoundController.Instance.PlaySound(_define.CoinSpent);
                            // Called after the cell is set to open, so neighbouring cells can be
                            // made buyable from the newly opened one.
                            GridController.Instance.OpenConsecutiveCellsToBuy(touchedCell);                           
                        }
                        else
                        {
                            // With too few coins the cell goes back to readytobuy, so the next tap
                            // only marks it again.
                            touchedCell.SetState(CellState.readytobuy);
                        }
                        clickedToBuyCell = null;
                    }
                }
                // Cleared on every touch end, so each tap must begin on a cell to count.
                touchedCell = null;
            }
        }
    }

    private static BuyingCellController _instance;

    /// <summary>
    /// Lazy singleton: the first access finds the scene instance and caches it, and later accesses
    /// return the cached reference.
    /// </summary>
    public static BuyingCellController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BuyingCellController>();
            }

            return _instance;
        }
    }
}
