/*
 * Builds and owns the 7×21 grid of cells and prices each cell by its distance from the centre
 * column, then lets ResourceLoader restore saved state. It keeps freeCells, the open cells without
 * an object, for spawning. It also darkens cells that cannot merge during a drag, moves harvested
 * crops into supply counts, unlocks neighbours after a purchase, and hands out ads, sound and
 * purchase access. Other classes reach it through the lazily found Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GridController : MonoBehaviour
{
    [SerializeField]
    private InterstitialAdsController interstitialAdsController;
    [SerializeField]
    private Dordevel.Purchasing.Purchaser purchaser;
    [SerializeField]
    private SoundController soundController;

    public bool isAnyPopupShowed = false;
    [SerializeField]
    private OrderQueue orderqueue;

    /// <summary>
    /// Row-major order: the index is row * 21 + column, with row = Y from 0 to 6 and column = X
    /// from 0 to 20.
    /// </summary>
    private Cell[] cells;
    /// <summary>
    /// Open cells without an object. Callers keep it current through AddCellToFreeList and
    /// RemoveCellFromFreeList.
    /// </summary>
    private List<Cell> freeCells;

    [SerializeField]
    private Transform grid;
    [SerializeField]
    private GameObject ParticleSplashPrefab;
    [SerializeField]
    private GameObject cellPrefab;

    private Vector3 startCellPos = new Vector3(-21.947f, 6.27f, 0);
    private Vector3 shiftPostCellStep = new Vector3(2.2f, 2.2f, 0);

    /// <summary>
    /// The cells darkened by the last CalculateMergePossibility, with their flower levels;
    /// UnDarkCells reverts exactly these.
    /// </summary>
    private Dictionary<Cell, int> CellsLevelsDarken;


    public Cell[] GetCellsToSave()
    {
        return cells;
    }

    public void CallInterstitialAds()
    {
        interstitialAdsController.ShowInterstitialAds();
    }
    public void CallInterstitialAdsOn()
    {
        interstitialAdsController.AdsOn();
    }

    public void CallInterstitialAdsOff()
    {
        interstitialAdsController.AdsOff();
    }

    public SoundController GetSoundController()
    {
        return soundController;
    }
    public Dordevel.Purchasing.Purchaser GetPurchaser()
    {
        return purchaser;
    }

    /// <summary>
    /// Index 94 is row 4, column 10; the cell is handed to the tutorial before it is returned.
    /// </summary>
    public Cell GetTutorCell()
    {
        TutorialController.Instance.SetCell1(cells[94]);
        return cells[94];
    }
    /// <summary>
    /// Index 93 is row 4, column 9, the left neighbour of the first tutorial cell.
    /// </summary>
    public Cell GetSecondTutorCell()
    {
        TutorialController.Instance.SetCell2(cells[93]);
        return cells[93];
    }

    /// <summary>
    /// Looks only at open cells that hold a flower, and darkens those whose level or type differs
    /// from the dragged one. Matching cells, including the origin itself, stay lit. The dragged
    /// cell must still hold its flower when this runs.
    /// </summary>
    public void CalculateMergePossibility(Cell cell)
    {
        List<Cell> openCells = cells.Where(x => x.GetState() == CellState.open).ToList();
        CellsLevelsDarken = new Dictionary<Cell, int>();
        for (int i = 0; i < openCells.Count; i++)
        {

            if (openCells[i].GetObj() != null)
            {
                FlowerSO otherFlower = ((Flower)openCells[i].GetObj()).GetSO();
                FlowerSO pulledFlower = ((Flower)cell.GetObj()).GetSO();
                if (otherFlower.Level != pulledFlower.Level || otherFlower.Type != pulledFlower.Type)
                {

                    CellsLevelsDarken.Add(openCells[i], otherFlower.Level);
                }

            }
        }
        foreach (KeyValuePair<Cell, int> kvp in CellsLevelsDarken)
        {
            kvp.Key.DarkenCell(kvp.Value);
        }
    }

    /// <summary>
    /// Does nothing until CalculateMergePossibility has run at least once.
    /// </summary>
    public void UnDarkCells()
    {
        if (CellsLevelsDarken != null)
        {
            foreach (KeyValuePair<Cell, int> kvp in CellsLevelsDarken)
            {
                kvp.Key.UnDarkenCell();
            }
        }
    }

    /// <summary>
    /// Must run before the other methods, because it creates both cells and freeCells.
    /// </summary>
    public void Init()
    {
        freeCells = new List<Cell>();
        cells = new Cell[7 * 21];
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 21; j++)
            {
                GameObject go = Instantiate(cellPrefab, grid, false);
                go.GetComponent<Cell>().SetXY(j, i);
                go.transform.position = startCellPos;
                // Column j adds 2.2 to x and row i subtracts 2.2 from y, while every cell gets z
                // 2.2. For example, column 10, row 3 lands at x 0.053, y -0.33.
                go.transform.position = new Vector3(go.transform.position.x + shiftPostCellStep.x * j, go.transform.position.y - shiftPostCellStep.y * i, go.transform.position.z + shiftPostCellStep.y);
                cells[i * 21 + j] = go.GetComponent<Cell>();




                // delta is the distance from column 10. Columns beyond it use Fieldprices[delta -
                // 2], so columns 0 and 20 use index 8 and column 7 uses index 1.
                int delta = Mathf.Abs(j - 10);
                if (delta > 2)
                {
                    cells[i * 21 + j].SetCellPrice(_define.Fieldprices[delta - 2]);
                }

                // Within the five centre columns, rows 0 and 6 use index 1, and rows 1 and 5 use
                // index 0.
                if (delta <= 2)
                {
                    if (i == 0 || i == 6) { 
                        cells[i * 21 + j].SetCellPrice(_define.Fieldprices[1]); }
                }


                if (delta <= 2)
                {
                    if (i == 1 || i == 5) { cells[i * 21 + j].SetCellPrice(_define.Fieldprices[0]); }
                }
                

                // Columns 8 and 12 on rows 2 to 4 use index 0, which leaves the 3×3 block of
                // columns 9 to 11, rows 2 to 4, unpriced.
                if (delta == 2)
                {
                    if (i == 2 || i == 3 || i == 4) { cells[i * 21 + j].SetCellPrice(_define.Fieldprices[0]); }
                }
            }
        }
            // freeCells is derived after ResourceLoader.Init, from each cell's state and object,
            // so it reflects whatever that call left on them.
            ResourceLoader.Init(cells);
            List<Cell> openCells = new List<Cell>();
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].GetState() == CellState.open)
                {
                    openCells.Add(cells[i]);
                }
            }
            freeCells = new List<Cell>(openCells);
            for (int i = 0; i < openCells.Count; i++)
            {
                if (openCells[i].GetObj() != null)
                {


                    freeCells.Remove(openCells[i]);
                }
            }


        }
    

    public void AddCellToFreeList(Cell cell)
    {
        freeCells.Add(cell);
    }
    public void SpawnObjectAtCell(Cell cell, BaseObject obj)
    {
        RemoveCellFromFreeList(cell);
        cell.SetObject(obj);
    }

    public void RemoveCellFromFreeList(Cell cell)
    {
        freeCells.Remove(cell);

    }

    /// <summary>
    /// Returns null when no cell is free. The chosen cell stays in the list until a caller removes
    /// it, for example through SpawnObjectAtCell.
    /// </summary>
    public Cell GetRandomEmptyCell()
    {
        if (freeCells.Count == 0)
        {
            return null;
        }
        System.Random random = new System.Random();
        int id = random.Next(0, freeCells.Count);
        
        return freeCells[id];
    }

    /// <summary>
    /// The count must be read before ContributeCrops resets it to zero.
    /// </summary>
    public void HarvestCrops(Cell cell, Flower flower)
    {
        string type = flower.GetSO().Type;
        int count = flower.GetCount();
        flower.ContributeCrops();
       
        // type must already be a key in SupplyCounts, or the indexer throws.
        ResourceLoader.SupplyCounts[type] += count;

        // Nested delayed calls play the sound and harvest animation three times, at 0.1, 0.2 and
        // 0.3 s.
        LeanTween.delayedCall(0.1f, () =>
        {
            SoundController.Instance.PlaySound(_define.FlowersFly);
            cell.HarvestAnimation();
            LeanTween.delayedCall(0.1f, () =>
            {
                SoundController.Instance.PlaySound(_define.FlowersFly);
                cell.HarvestAnimation();
                LeanTween.delayedCall(0.1f, () =>
                {
                    SoundController.Instance.PlaySound(_define.FlowersFly);
                    cell.HarvestAnimation();
                });
            });
        });
        GameObject.Instantiate(ParticleSplashPrefab, new Vector3(cell.transform.position.x, cell.transform.position.y, 9), Quaternion.identity);
        cell.StopFlowerAnimation();
        // The order queue is checked only after the supply counts have been updated.
        orderqueue.CheckForReady();
    }

    /// <summary>
    /// Adds 100000 coins, refreshes the level and coin UI, and logs a ButtonPlus UI event.
    /// </summary>
    public void PlusBonusMoney()
    {
        ResourceLoader.Player.Coins += 100000;

        UIViewController.Instance.UpdatePlayerLevelProgress();
        UIViewController.Instance.UpdateCoinsNum();

        Amplitude.Instance.logEvent(_define.UIData, new Dictionary<string, object>() {
            { _define.ButtonPlus, true }
        });
    }

    /// <summary>
    /// Collects the in-bounds neighbours in four directions, so a corner cell yields two. Only
    /// closed neighbours become readytobuy; open ones and ones already readytobuy stay as they are.
    /// </summary>
    public void OpenConsecutiveCellsToBuy(Cell cell)
    {
        int x = cell.GetX();
        int y = cell.GetY();
        List<Cell> touchedcells = new List<Cell>();
        //поиск соседних ячеек, для того, чтобы доступными становились только новые 4 
        if (x < 20)
        {
            touchedcells.Add(cells.Where(r => ((r.GetX() == x + 1) && (r.GetY() == y))).First());
        }
        if (x > 0)
        {
            touchedcells.Add(cells.Where(r => ((r.GetX() == x - 1) && (r.GetY() == y))).First());
        }
        if (y < 6)
        {
            touchedcells.Add(cells.Where(r => ((r.GetX() == x) && (r.GetY() == y + 1))).First());
        }
        if (y > 0)
        {
            touchedcells.Add(cells.Where(r => ((r.GetX() == x) && (r.GetY() == y - 1))).First());
        }
        foreach (Cell cl in touchedcells)
        {
            if (cl.GetState() == CellState.closed )
            {
                cl.SetState(CellState.readytobuy);
            }
        }

    }
    private static GridController _instance;
    /// <summary>
    /// Finds the scene's GridController on first use and caches it; it returns null if none exists.
    /// </summary>
    public static GridController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GridController>();
            }
            return _instance;
        }
    }

}
