/*
 * Handles the drop of a dragged grid object, subscribing in Awake to the gesture controller's mix
 * event. Depending on the target cell, it puts the object back on its origin, swaps two objects,
 * moves it into an empty open cell, or merges two items of equal type and level into one item of
 * the next level. Every placement goes through SetMixResuls, which spawns the object on the cell
 * and saves the game. While tutorial progress lies above step 4_2 and at or below step 4_3, it
 * also updates the tutorial's tracked cells and starts or finishes step 4_3.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MixController : MonoBehaviour
{
   private static MixController _instance;

    /// <summary>
    /// Lazily looks up the scene instance with FindObjectOfType on first access and caches it; it
    /// stays null if the scene has no MixController.
    /// </summary>
    public static MixController Instance
    {
        get{
            if(_instance == null)
            {
                _instance = FindObjectOfType<MixController>();
            }

            return _instance;
        }
    }

     void Awake()
    {
        // GestureController.Instance must already be available when this Awake runs, or the
        // subscription fails.
        GestureController.Instance.OnMix += MixElements;
    }

    void MixElements(Cell mixingCell, Cell originCell, int pulledLvl, string pulledType, BaseObject pulledBaseObject, System.EventArgs e)
    {
        // The two borders define the tutorial window (step4_2, step4_3] that is checked at four
        // places below.
        var currentProgress = TutorialController.Instance.GetTutorProgressEnum();
        var mergeTutorialUpperBorder = TutorialProgressState.tutorialStep4_3;
        var mergeTutorialLowerBorder = TutorialProgressState.tutorialStep4_2;

        // A null target means the drop hit no cell, so the pulled object goes back to the cell it
        // came from.
        if(mixingCell == null)
        {
            SetMixResuls(originCell,pulledBaseObject);
             
             
            if (currentProgress <= mergeTutorialUpperBorder && currentProgress > mergeTutorialLowerBorder)
            {

             
                // The origin cell keeps its role: it is reassigned as cell1 if it already is
                // cell1, and as cell2 otherwise.
                if (TutorialController.Instance.GetCell1() == originCell)
                {
                    TutorialController.Instance.SetCell1(originCell);
                }
         
               else
                {
                    TutorialController.Instance.SetCell2(originCell);
                }

                TutorialController.Instance.StartStep_4_3();
            }
            return;
        }

        // An occupied target leads to a merge or a swap, and both paths return early.
        if(mixingCell.GetObj() != null)
        {
            BaseObject mixingObj = mixingCell.GetObj();

            // Type and level come from the flower's or building's data, chosen by ObjType.
            string mixingType = mixingObj.Type() == ObjType.flower? ((Flower)mixingObj).GetSO().Type : ((Building)mixingObj).GetSO().Type;
            int mixingLvl = mixingObj.Type() == ObjType.flower? ((Flower)mixingObj).GetSO().Level : ((Building)mixingObj).GetSO().Level;

            // A merge needs both to match; for example, a level 2 item of one type dropped on a
            // level 2 item of the same type.
            if(mixingLvl == pulledLvl && mixingType == pulledType)
            {
           
                int mixingMaxMergeLvl = mixingObj.Type() == ObjType.flower? ((Flower)mixingObj).GetSO().MaxMergeLevel : ((Building)mixingObj).GetSO().MaxMergeLevel;

                // At the maximum merge level no merge happens, and the two objects trade cells
                // instead.
                if(mixingLvl < mixingMaxMergeLvl)
                {


                    Flower pulledFlower = (Flower) pulledBaseObject;
                    Flower mixingFlower = (Flower) mixingObj;

                    // Counts are combined, for example 3 + 2 = 5, and harvested from the target's
                    // first cell before the target is replaced.
                    if (mixingFlower.GetCount() + pulledFlower.GetCount() > 0)
                    {
                        mixingFlower.SetCurrCount(mixingFlower.GetCount() + pulledFlower.GetCount());
                        GridController.Instance.HarvestCrops(mixingFlower.StandedCells[0], mixingFlower);
                    }

                    // The pulled flower is consumed, so its timer is cleared.
                    pulledFlower.ClearTimer();

                    SoundController.Instance.PlaySound(_define.PotUpgraded);

                    // The analytics event reports the resulting level, mixingLvl + 1.
                    Amplitude.Instance.logEvent(_define.FlowerUpgradeData, new Dictionary<string, object>()
                                                            {
                                                                {_define.FlowerID,mixingType},
                                                                {_define.PotLevel,mixingLvl+1},
                                                                {_define.PlayerLevel, ResourceLoader.Player.Level}
                                                            });
                    // The origin becomes free because the pulled object no longer occupies it.
                    GridController.Instance.AddCellToFreeList(originCell);

                 

                    // The level-and-type overload clears the old flower's timer and spawns a fresh
                    // flower one level higher on the target.
                    SetMixResuls(mixingCell, mixingLvl+1, mixingType);

                    if (currentProgress <= mergeTutorialUpperBorder && currentProgress > mergeTutorialLowerBorder)
                    {
                        TutorialController.Instance.FinishStep_4_3();
                    }
                }
                else
                {
                    SetMixResuls(mixingCell, pulledBaseObject);
                    SetMixResuls(originCell, mixingObj);
                }
                return;
            }
            else
            {
                // When type or level differ, the objects swap cells.
                SetMixResuls(mixingCell,pulledBaseObject);
                SetMixResuls(originCell,mixingObj);

                return;
            }
        }

        // An empty open target receives the object, the origin is freed, and the tutorial's cell
        // tracking moves to the target.
        if(mixingCell.GetState() == CellState.open)
        {
            GridController.Instance.AddCellToFreeList(originCell);
            SetMixResuls(mixingCell, pulledBaseObject);

            if (currentProgress <= mergeTutorialUpperBorder && currentProgress > mergeTutorialLowerBorder)
            {  
                if (TutorialController.Instance.GetCell1() == originCell)
                {
                    TutorialController.Instance.SetCell1(mixingCell);
                }

                else
                {
                    TutorialController.Instance.SetCell2(mixingCell);
                }

                TutorialController.Instance.StartStep_4_3();
            }

        }
        else
        {
            // A target that is empty but not open rejects the drop, and the object returns to its
            // origin.
            SetMixResuls( originCell, pulledBaseObject);
     
            if (currentProgress <= mergeTutorialUpperBorder && currentProgress > mergeTutorialLowerBorder)
            {
             
                if (TutorialController.Instance.GetCell1() == originCell)
                {
                    TutorialController.Instance.SetCell1(originCell);
                }

                else
                {
                    TutorialController.Instance.SetCell2(originCell);
                }

                TutorialController.Instance.StartStep_4_3();
            }

        }
    }

    /// <summary>
    /// Expects the cell to hold a Flower; it replaces it with a new flower built by
    /// ResourceLoader.CreateFlower, then saves.
    /// </summary>
    void SetMixResuls(Cell cell, int lvl, string type)
    {

        Flower replacedFlower = (Flower) cell.GetObj();
        replacedFlower.ClearTimer();

        FlowerSO flowerSO = ResourceLoader.CreateFlower(type,lvl);

        Flower flower = new Flower(flowerSO, 0, 0, false);
        flower.StandedCells = new Cell[]{cell};

        GridController.Instance.SpawnObjectAtCell(cell, flower);
        ProgressController.Instance.SaveGame();
    }

    /// <summary>
    /// Places an existing object on a cell, restarts a flower's timer if it is not yet full, and
    /// saves.
    /// </summary>
    void SetMixResuls(Cell cell, BaseObject baseObject)
    {
        var current = baseObject as Flower;

        // MaximumIncome is indexed by level minus one, so a level 3 flower is compared against
        // entry 2; the timer resumes only while the count is below that cap.
        if (current != null && current.GetCount() < current.GetSO().MaximumIncome[current.GetSO().Level - 1])
        {
            current.GetTimer().SetPaused(false);
        }

        baseObject.StandedCells = new Cell[]{cell};
        GridController.Instance.SpawnObjectAtCell(cell, baseObject);
        ProgressController.Instance.SaveGame();
    }


}
