/// <summary>
/// State of a field cell. Saved as its int value, so the order must not change.
/// </summary>
public enum CellState
{
    closed,
    readytobuy,
    tappedtobuy,
    open
}
