using System;
/// <summary>
/// данные для сохранения игры
/// </summary>
using System.Collections.Generic;

/// <summary>
/// Parallel per-cell lists share one index, so a cell's entries sit at the same position in
/// CellState, Type, FlowerLevel, RemainingTime, CurrCount and isCellFullOfFlowers.
/// </summary>
[Serializable]
public class Save
{
    public List<int> CellState = new List<int>(); //состояние клеток 0 - свободна, 1 - занята
    public List<string> Type = new List<string>(); //типы цветов на клетке (или null, если на клетке нет цветов)
    public List<string> WarehouseTypes = new List<string>();
    public List<int> WarehouseAmount = new List<int>();
    public List<int> FlowerLevel = new List<int>(); //уровень цветов на клетке (или 0 если на клетке нет цветов)
    public List<float> RemainingTime = new List<float>(); //оставшееся время до сбора дохода
    public List<int> CurrCount = new List<int>(); //текущее количество цветов на клетке (или 0 если на клетке нет цветов)
    public List<bool> isCellFullOfFlowers = new List<bool>();
    /// <summary>
    /// Nullable so a save can hold no tutorial step at all, apart from step zero.
    /// </summary>
    public int? tutorCurrStep;
    public long SaveTime;
    public int Coins; //количество монет
    public int Level; //уровень игрока
    public int Exp; //опыт игрока
}
