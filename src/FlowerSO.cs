/*
 * Holds a flower type's unlock and merge limits and per-level income tables; Level selects the
 * entry at Level - 1 in MaximumIncome and IncomeTime.
 */
using UnityEngine;

[System.Serializable]
public class FlowerSO : ScriptableObject
{
    public string Type;
    public int OpenLevel;
    public int MaxMergeLevel;
    public int[] MaximumIncome;
    public float[] IncomeTime;

    public int Level = 1;

    public void Init(string type, int level)
    {
        Type = type;
        Level = level;
    }

    public static FlowerSO CreateInstance(string type, int level)
    {
        FlowerSO data = ScriptableObject.CreateInstance<FlowerSO>();
        data.Init(type, level);
        return data;
    }
}
