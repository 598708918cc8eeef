namespace Dordevel.UI
{
    /// <summary>
    /// A screen that opens over the current one without hiding it.
    /// </summary>
    public abstract class AbstractPopup : AbstractScreen
    {
        public override bool IsPopup()
        {
            return true;
        }
    }
}
