/*
 * Tracks crop growth for one planted flower. A timer registered with Timers.TimersManager calls
 * IncreaseCropCount until count reaches MaximumIncome for the flower's level, which sets isFull.
 * The constructor picks the starting count and schedule for a fresh, full or partly grown flower,
 * and ContributeCrops empties the flower and starts a new cycle. Per-level values come from the
 * FlowerSO entries at index Level - 1.
 */
using UnityEngine;


public class Flower : BaseObject
{
    private int count;
    private FlowerSO flower;
    Timers.Timer timer;

    bool isFull;
    private float time = 1;

    public Flower(FlowerSO flowerSO, double remainingTime = 0, int currCount = 0, bool isFull = false)
    {
        flower = flowerSO;

        Timers.Timer newTimer = null;

        // A full flower starts one crop short, and a single 0.1 s tick adds the last crop, which
        // sets isFull.
        if (remainingTime == 0 && currCount == 0 && isFull)
        {
            count = flower.MaximumIncome[flower.Level - 1] - 1;
            time = 0.1f;
            newTimer = new Timers.Timer(time, 1, IncreaseCropCount);
        }

        // A fresh flower spreads MaximumIncome ticks over IncomeTime; for example, 60 s and 4
        // crops tick every 15 s.
        if (remainingTime == 0 && currCount == 0 && !isFull)
        {
            count = 0;
            time = flower.IncomeTime[flower.Level - 1];
            newTimer = new Timers.Timer(time / flower.MaximumIncome[flower.Level - 1], (uint)flower.MaximumIncome[flower.Level - 1], IncreaseCropCount);
        }

        // Restoring with time left: the crops still to come are remainingTime divided by the
        // seconds per crop, rounded up, and the rest count as already grown. For example, 60 s/4
        // crops with 30 s left gives fullcount 2 and count 2, and with 29 s left still 2 and 2.
        if (remainingTime != 0)
        {
            float currentCountTime = flower.IncomeTime[flower.Level - 1] / flower.MaximumIncome[flower.Level -1];
            int fullcount = Mathf.CeilToInt((float)(remainingTime / currentCountTime));
            count = flower.MaximumIncome[flower.Level - 1] - fullcount;
            time = (float)remainingTime;
            newTimer = new Timers.Timer(time / fullcount, (uint)fullcount, IncreaseCropCount);
            
        }

        SetTimer(newTimer);
        // Registers the timer just stored by SetTimer, keyed by this flower.
        Timers.TimersManager.SetTimer(this, GetTimer());
    }
    public bool GetFullState()
    {
        return isFull;
    }

    
    public override ObjType Type()
    {
        return ObjType.flower;
    }

    public void SetTimer(Timers.Timer t) { timer = t; }
    public Timers.Timer GetTimer() { return timer; }

    public int GetCount() { return count; }

    public void SetCurrCount(int v) { count = v; }

    public FlowerSO GetSO() { return flower; }

    public void ClearTimer() { timer.MustBeCleared(); }

    /// <summary>
    /// GridController.HarvestCrops calls this after reading GetCount. It resets count to zero and
    /// registers a new full-length timer.
    /// </summary>
    public void ContributeCrops()
    {
        isFull = false;
        time = flower.IncomeTime[flower.Level - 1];
        count = 0;
        Timers.Timer newTimer = new Timers.Timer(time / flower.MaximumIncome[flower.Level - 1], (uint)flower.MaximumIncome[flower.Level - 1], IncreaseCropCount);
        SetTimer(newTimer);
        Timers.TimersManager.SetTimer(this, GetTimer());
    }

    public void LaunchAnimFromBoost()
    {
        StandedCells[0].CheckTimerResult();
    }

    /// <summary>
    /// Each tick first notifies the flower's first standing cell. It adds 2 when either doubling
    /// pref is 1, but only 1 when a single crop is left, so count never passes the maximum: a max
    /// of 5 with doubling goes 0, 2, 4, 5. Later ticks only keep isFull true.
    /// </summary>
    public void IncreaseCropCount()
    {
        if (count < flower.MaximumIncome[flower.Level - 1])
        {
            StandedCells[0].CheckTimerResult();
            int multiply = 1;
            if (PlayerPrefs.GetInt(_define.DoubledFlowersInApp, 0) == 1 || PlayerPrefs.GetInt(_define.BoostedDoubleCrop, 0) == 1) { multiply = 2; }

            if (flower.MaximumIncome[flower.Level - 1] - count >= 2)
            {
                count += multiply;
            }
            else
            {
                count++;
            }
            if (count == flower.MaximumIncome[flower.Level - 1])
            {
                isFull = true;
            }
        }
        else { isFull = true; }
    }
}
