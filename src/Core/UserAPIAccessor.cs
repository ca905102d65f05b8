/*
 * Posts registration and login as JSON and returns each raw reply, from which callers read the
 * status and token.
 */
using System.Threading.Tasks;
using ActionRadar.Core.Abstracts;

namespace ActionRadar.Core.Concretes
{
    /// <summary>
    /// Registers the app's account and logs it in.
    /// </summary>
    public class UserAPIAccessor : APIAccessor<UserAPIAccessor>
    {
        public Task<string> Post(string apikey, User user)
        {
            // The anonymous object serializes to the JSON fields apikey, username and password.
            return post("users", new { apikey, user.username, user.password });
        }

        public Task<string> Login(string username, string password)
        {
            return post("login", new { username, password });
        }
    }
}
