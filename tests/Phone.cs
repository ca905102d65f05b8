using ActionRadar.Droid.Activities;
using Android.App;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ActionRadar.Tests
{
    /// <summary>
    /// The app on the device with a database folder of its own, against the back end on a loopback
    /// port, or none.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private WebApplication _server;
        private int _port;

        public Device Device;
        public string Screen = "";

        public Phone(bool server = true, string apiKey = null)
        {
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("ACTIONRADAR_API", "http://127.0.0.1:1/");
            if (server)
            {
                StartServer(apiKey);
            }
        }

        /// <summary>A new server, on the port of the one before: it knows no users.</summary>
        public void StartServer(string apiKey = null)
        {
            string[] args = { "--urls", "http://127.0.0.1:" + _port, "--Logging:LogLevel:Default=Warning" };
            _server = ActionRadar.ApiServer.Program.Create(apiKey == null ? args : args.Concat(new[] { "--apikey", apiKey }).ToArray());
            _server.Start();
            _port = new Uri(_server.Urls.First()).Port;
            Environment.SetEnvironmentVariable("ACTIONRADAR_API", _server.Urls.First() + "/");
        }

        public void StopServer()
        {
            _server?.StopAsync().Wait();
            _server = null;
        }

        /// <summary>Turns the phone on and launches the app, or the one activity given.</summary>
        public string Boot(Type activity = null)
        {
            Device = Device.Boot(typeof(UILApplication).Assembly, TextWriter.Null);
            return Screen = activity == null ? Device.Start() : Device.Launch(activity);
        }

        public string Do(string command)
        {
            return Screen = Device.Run(command);
        }

        /// <summary>The screen once it holds the text, ten seconds at most.</summary>
        public string Expect(string text)
        {
            for (int i = 0; i < 20 && !Screen.Contains(text); i++)
            {
                Screen = Device.Run("screen");
            }
            Assert.Contains(text, Screen);
            return Screen;
        }

        /// <summary>First launch, Welcome, start: the main menu asks for a fix.</summary>
        public string MainMenu()
        {
            Boot();
            Expect("[WelcomeActivity]");
            Do("tap welcome_button_start");
            return Expect("progress: Finding your city...");
        }

        public void Dispose()
        {
            Device?.Dispose();
            StopServer();
        }
    }
}
