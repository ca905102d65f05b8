// Working replacement of the maker's Hummus library, which can't be had: DBManager over sqlite-net,
// and Encrypter, AES with a random IV, Base64.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SQLite;

namespace Hummus.Core.Managing
{
    /// <summary>Opens the app's database.</summary>
    public interface IDBConnection
    {
        SQLiteConnection GetConnection();
    }

    public class DBManager
    {
        private SQLiteConnection _connection;

        public DBAccessor DBAccessor { get; private set; }

        public void Init(IDBConnection connection)
        {
            _connection?.Close();
            _connection = connection.GetConnection();
            DBAccessor = new DBAccessor(_connection);
        }
    }

    public class DBAccessor
    {
        private readonly SQLiteConnection _connection;

        internal DBAccessor(SQLiteConnection connection) => _connection = connection;

        public bool IsEmpty<T>() where T : new() => _connection.Table<T>().Count() == 0;

        public T Find<T>(object primaryKey) where T : new() => _connection.Find<T>(primaryKey);

        public void InsertOrReplace(object row)
        {
            _connection.InsertOrReplace(row);
        }
    }
}

namespace Hummus.Core.Security
{
    public class Encrypter
    {
        private static readonly byte[] _key = SHA256.HashData(Encoding.UTF8.GetBytes("Hummus.Core.Security.Encrypter"));

        public string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)).ToArray());
            }
        }

        public string Decrypt(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            }
        }
    }
}
