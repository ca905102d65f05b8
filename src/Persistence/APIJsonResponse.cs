using SQLite;

namespace ActionaRadar.Core.Persistence
{
    /// <summary>
    /// A stored row: content kept under a key.
    /// </summary>
    public class APIJsonResponse
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Content { get; set; }
    }
}
