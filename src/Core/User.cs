using System;
using System.Security.Cryptography;

namespace ActionRadar.Core.Concretes
{
    /// <summary>
    /// The anonymous account that the app makes for itself on its first launch.
    /// </summary>
    public class User
    {
        public string username { get; set; }
        public string password { get; set; }

        /// <summary>
        /// A fresh random username and password.
        /// </summary>
        public void GenerateCredentials()
        {
            username = "user-" + Guid.NewGuid().ToString("N");
            password = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
        }
    }
}
