using System;

/// <summary>
/// Player progress: coins, level and total experience.
/// </summary>
[Serializable]
public struct player
{
    public int Coins;
    public int Level;
    public int Exp;
}
