using UnityEngine;

/// <summary>
/// Building upgrade settings asset. Level starts at 1 on a new asset.
/// </summary>
[System.Serializable]
public class BuildingSO : ScriptableObject
{
    public string Type;

    public int OpenLevel; // lvl у игрока при котором откроется улучшение
    public int Level = 1;  // текущий уровень улучшения
    public int MaxMergeLevel; // максимально возможное количество объединений, равное количеству потребляемых цветков
    public int[] MaximumIncome; // максимальная сумма которую может выдать здание для улучшения
    public float[] IncomeTime; // таймер получения прибыли
}
