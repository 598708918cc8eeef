/// <summary>
/// Whether a seed shop button sells its flower or still shows its unlock level.
/// </summary>
public enum ShopButtonState
{
    open,
    closed
}
