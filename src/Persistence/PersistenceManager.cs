using System.Collections.Generic;
using ActionaRadar.Core.Persistence;
using ActionRadar.Core.Patterns;
using Hummus.Core.Managing;

namespace ActionRadar.Core.Managers
{
    /// <summary>
    /// Holds rows until PersistAllToDB writes them; a key is stored once, so a new row replaces the
    /// old one.
    /// </summary>
    public class PersistenceManager : LazyStatic<PersistenceManager>
    {
        private readonly Dictionary<string, APIJsonResponse> _pending = new Dictionary<string, APIJsonResponse>();

        public void AddJsonResponse(string content, string key)
        {
            _pending[key] = new APIJsonResponse { Key = key, Content = content };
        }

        public void PersistAllToDB()
        {
            foreach (APIJsonResponse row in _pending.Values)
            {
                LazyStatic<DBManager>.Static.DBAccessor.InsertOrReplace(row);
            }
            _pending.Clear();
        }

        /// <summary>
        /// The stored row of the key, or null.
        /// </summary>
        public APIJsonResponse GetFirst(string key)
        {
            return LazyStatic<DBManager>.Static.DBAccessor.Find<APIJsonResponse>(key);
        }
    }
}
