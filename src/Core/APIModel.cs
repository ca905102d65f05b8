namespace ActionRadar.Core.Abstracts
{
    /// <summary>
    /// A row of the API, known by its primary key.
    /// </summary>
    public abstract class APIModel
    {
        public int pk { get; set; }
    }
}
