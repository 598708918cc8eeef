/// <summary>
/// Flower type and state of one seed shop button.
/// </summary>
public struct shopButton
{
    public string Type;
    public ShopButtonState ShopBunttonState;
}
