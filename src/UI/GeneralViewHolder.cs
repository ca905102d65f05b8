namespace ActionRadar.UI.Adapters
{
    /// <summary>
    /// The views of one list row.
    /// </summary>
    public class GeneralViewHolder
    {
    }
}
