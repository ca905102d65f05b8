/*
 * Tests account setup and login through a simulated Phone, the reply wrapper and the persistence
 * store. The first boot registers, stores the user and opens Welcome. A later boot logs in with
 * the stored user and opens the main menu. If that login is refused, the app registers again.
 * storedUser reads the persisted "user" entry, decrypts it and deserializes it, so tests can
 * compare usernames across boots. Each Phone is disposed at the end of its test.
 */
using ActionaRadar.Core.Persistence;
using ActionRadar.Core.Concretes;
using ActionRadar.Core.Helpers;
using ActionRadar.Core.Managers;
using ActionRadar.Core.Patterns;
using ActionRadar.Persistence;
using Hummus.Core.Managing;
using Hummus.Core.Security;
using Newtonsoft.Json;
using Xunit;

namespace ActionRadar.Tests
{
    /// <summary>
    /// The first launch sets up an account, later launches log in; the reply wrapper and
    /// the store.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// The "user" entry must already be persisted. Before PersistAllToDB, GetFirst returns
        /// null, and reading Content would then throw.
        /// </summary>
        private static User storedUser()
        {
            return JsonConvert.DeserializeObject<User>(LazyStatic<Encrypter>.Static.Decrypt(PersistenceManager.Static.GetFirst("user").Content));
        }

        [Fact]
        public void FirstLaunchMakesAnAccountStoresItAndOpensWelcome()
        {
            using (Phone phone = new Phone())
            {
                phone.Boot();
                phone.Expect("[WelcomeActivity]");
                Assert.StartsWith("user-", storedUser().username);
                Assert.NotNull(SessionManager.Static.Token);
                Assert.Contains("[home screen]", phone.Do("back"));
            }
        }

        [Fact]
        public void RefusedRegistrationShowsPrepareErrorAndStoresNothing()
        {
            // A different API key makes the server refuse registration, so no reply may be stored.
            using (Phone phone = new Phone(apiKey: "another-key"))
            {
                phone.Boot();
                phone.Expect("dialog: Error: \"Your account could not be set up.");
                Assert.True(LazyStatic<DBManager>.Static.DBAccessor.IsEmpty<APIJsonResponse>());
            }
        }

        [Fact]
        public void LaterLaunchLogsInAndARefusedLoginMakesANewAccount()
        {
            using (Phone phone = new Phone())
            {
                phone.Boot();
                phone.Expect("[WelcomeActivity]");
                string firstToken = SessionManager.Static.Token;
                string firstUser = storedUser().username;
                phone.Boot();
                phone.Expect("[MainMenuActivity]");
                // Every login issues a fresh token, so the second boot's token must differ from
                // the first.
                Assert.NotEqual(firstToken, SessionManager.Static.Token);

                // After a server restart the stored login is refused. The next boot falls back to
                // registering, shows Welcome again and stores a different username.
                phone.StopServer();
                phone.StartServer();
                phone.Boot();
                phone.Expect("[WelcomeActivity]");
                Assert.NotEqual(firstUser, storedUser().username);
                phone.Boot();
                phone.Expect("[MainMenuActivity]");
            }
        }

        [Fact]
        public void WrapperReadsStatusAndToken()
        {
            // IsOK comes from "status" being "OK", and LoginToken is read from the "token" field.
            APIResponseWrapper ok = new APIResponseWrapper("{\"status\":\"OK\",\"token\":\"t1\"}");
            Assert.True(ok.IsOK);
            Assert.Equal("t1", ok.LoginToken);
            APIResponseWrapper refused = new APIResponseWrapper("{\"status\":\"ERROR\",\"message\":\"Wrong username or password\"}");
            Assert.False(refused.IsOK);
            // LoginToken throws in two cases: when the status is not OK, and when the status is OK
            // but the token is missing.
            Assert.Throws<InvalidOperationException>(() => refused.LoginToken);
            Assert.Throws<InvalidOperationException>(() => new APIResponseWrapper("{\"status\":\"OK\"}").LoginToken);
        }

        [Fact]
        public void StoreKeepsAKeyOnceAndReadsItBackAfterARestart()
        {
            using (new Phone(server: false))
            {
                LazyStatic<DBManager>.Static.Init(new DBConnection());
                // AddJsonResponse only queues the entry; GetFirst sees it only after
                // PersistAllToDB.
                PersistenceManager.Static.AddJsonResponse("old", "user");
                Assert.Null(PersistenceManager.Static.GetFirst("user"));
                PersistenceManager.Static.PersistAllToDB();
                // A second entry under the same key replaces the first rather than adding a
                // duplicate.
                PersistenceManager.Static.AddJsonResponse("new", "user");
                PersistenceManager.Static.PersistAllToDB();
                // Initialising again with a new connection acts as a restart, so the value comes
                // back from the database.
                LazyStatic<DBManager>.Static.Init(new DBConnection());
                Assert.Equal("new", PersistenceManager.Static.GetFirst("user").Content);
            }
        }
    }
}
