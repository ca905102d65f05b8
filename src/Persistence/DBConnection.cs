using System;
using System.IO;
using ActionaRadar.Core.Persistence;
using Hummus.Core.Managing;
using SQLite;

namespace ActionRadar.Persistence
{
    /// <summary>
    /// The app's database file, ActionRadar.db3 in the personal folder, with its table.
    /// </summary>
    public class DBConnection : IDBConnection
    {
        public SQLiteConnection GetConnection()
        {
            SQLiteConnection connection = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "ActionRadar.db3"));
            connection.CreateTable<APIJsonResponse>();
            return connection;
        }
    }
}
