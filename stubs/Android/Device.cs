// Stand-in for the Android phone that the app runs on: one UI thread, the activity stack, dialogs,
// the started service, alarms, location fixes and the Geocoder's answers, resources read from the
// app's assembly, and a console that takes a user's commands and prints the screen after each.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// The phone. Boot hands it the app's assembly and makes the application object; Start launches
    /// the MainLauncher activity; Run carries out one command and returns the screen.
    /// </summary>
    public class Device : IDisposable
    {
        private static readonly XNamespace _android = "http://schemas.android.com/apk/res/android";

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _uiThread;
        private readonly Assembly _app;
        private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private readonly List<Timer> _alarms = new List<Timer>();
        private readonly List<Service> _services = new List<Service>();
        private readonly StringBuilder _sent = new StringBuilder();
        private readonly TextWriter _out;
        private int _busy;
        private DateTime _lastWork;

        internal readonly List<object> Stack = new List<object>();
        internal readonly LocationManager Locations = new LocationManager();
        internal readonly Dictionary<(double, double), string> Cities = new Dictionary<(double, double), string>();
        internal readonly XElement Manifest;
        internal Application Application;

        public static Device Current { get; private set; }

        private Device(Assembly app, TextWriter output)
        {
            _app = app;
            _out = output;
            Manifest = XElement.Load(resource("AndroidManifest.xml"));
            foreach (Type kind in app.GetTypes().Where(t => t.DeclaringType?.Name == "Resource"))
            {
                foreach (FieldInfo field in kind.GetFields())
                {
                    int id = (int)field.GetValue(null);
                    _names[id] = field.Name;
                    _ids[field.Name] = id;
                }
            }
            _uiThread = new Thread(loop) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
        }

        /// <summary>Turns the phone on with the app installed and creates its application object.</summary>
        public static Device Boot(Assembly app, TextWriter output)
        {
            Current?.Dispose();
            Current = new Device(app, output);
            Type type = app.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            Current.onUi(() =>
            {
                Current.Application = (Application)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
                Current.Application.OnCreate();
            });
            return Current;
        }

        /// <summary>Launches the activity whose [Activity] has MainLauncher = true, as the home screen's icon does.</summary>
        public string Start() => Launch(_app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));

        /// <summary>Launches one activity directly, as an instrumentation test does.</summary>
        public string Launch(Type activity)
        {
            onUi(() => StartActivity(new Intent(Application, activity)));
            return settled();
        }

        /// <summary>Reads commands until quit or the end of the input, printing the screen after each.</summary>
        public void Serve(TextReader input)
        {
            _out.WriteLine(settled());
            for (string line = input.ReadLine(); line != null && line.Trim() != "quit"; line = input.ReadLine())
            {
                _out.WriteLine(Run(line));
            }
        }

        /// <summary>Carries out one command (see the README) and returns the screen once the app is idle.</summary>
        public string Run(string command)
        {
            string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words[0] == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(number(words[1])));
                }
                else if (words[0] != "screen")
                {
                    onUi(() => execute(words));
                }
            }
            catch (Exception e)
            {
                return "error: " + e.Message + "\n" + settled();
            }
            return settled();
        }

        private void execute(string[] words)
        {
            Activity top = Stack.LastOrDefault() as Activity;
            switch (words[0])
            {
                case "tap":
                    (top.FindViewById<View>(_ids[words[1]]) ?? throw new ArgumentException("no " + words[1] + " on the screen")).PerformClick();
                    break;
                case "item":
                    ((ListView)top.Content.All().First(v => v is ListView)).ClickItem(int.Parse(words[1]));
                    break;
                case "menu":
                    top.Popup.Pick(string.Join(" ", words.Skip(1)));
                    break;
                case "ok":
                    ((AlertDialog)top.Dialogs.Last(d => d is AlertDialog)).Ok();
                    break;
                case "back":
                    back();
                    break;
                case "fix":
                    double latitude = number(words[1]), longitude = number(words[2]);
                    Cities[(latitude, longitude)] = words.Length > 3 ? string.Join(" ", words.Skip(3)) : null;
                    Locations.Fix(latitude, longitude);
                    break;
                case "provider":
                    Locations.Enabled[words[1]] = words[2] == "on";
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        private static double number(string text) => double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

        internal void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                // Another app's screen covers the top activity until back.
                _sent.Append("intent sent: ").Append(intent).Append('\n');
                Stack.Add(intent);
                return;
            }
            if (intent.Flags.HasFlag(ActivityFlags.NewTask | ActivityFlags.ClearTask))
            {
                // The cleared activities get no pause or destroy callback here, unlike Android,
                // which finishes each activity of the cleared task.
                Stack.Clear();
            }
            Activity activity = (Activity)Activator.CreateInstance(intent.Component);
            Stack.Add(activity);
            // Android starts an activity after the caller's code returns; here OnCreate and
            // OnResume run inside this call, before StartActivity returns.
            activity.Create();
        }

        private void back()
        {
            if (Stack.Count > 0)
            {
                // The removed screen gets no pause or destroy callback, unlike Android, which
                // finishes the activity on back.
                Stack.RemoveAt(Stack.Count - 1);
                (Stack.LastOrDefault() as Activity)?.Resume();
            }
        }

        internal void StartService(Intent intent)
        {
            Service service = _services.FirstOrDefault(s => s.GetType() == intent.Component);
            if (service == null)
            {
                service = (Service)Activator.CreateInstance(intent.Component);
                _services.Add(service);
                _sent.Append("service started: ").Append(intent.Component.Name).Append('\n');
            }
            // The start id is always 1 in this stub, whereas Android gives each start of a running
            // service a new, higher id.
            service.OnStartCommand(intent, StartCommandFlags.None, 1);
        }

        internal void StopService(Service service)
        {
            if (_services.Remove(service))
            {
                _sent.Append("service stopped: ").Append(service.GetType().Name).Append('\n');
            }
        }

        internal void SetAlarm(long triggerAtMillis, PendingIntent operation)
        {
            long delay = Math.Max(0, triggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            // Each call adds another timer, so alarms for the same pending intent pile up;
            // Android's AlarmManager.Set replaces an alarm already set with an equal pending
            // intent.
            _alarms.Add(new Timer(o => Post(() => StartService(operation.Intent)), null, delay, Timeout.Infinite));
        }

        internal string GetString(int id) => XElement.Load(resource("values/strings.xml")).Elements("string").First(s => (string)s.Attribute("name") == _names[id]).Value;

        internal string NameOf(int id) => _names.TryGetValue(id, out string name) ? name : id.ToString();

        /// <summary>Makes the views of a layout by their tag names; a dotted tag names one of the app's types.</summary>
        internal View Inflate(int layout, Context context) => build(XElement.Load(resource("layout/" + _names[layout] + ".xml")), context);

        private View build(XElement element, Context context)
        {
            string tag = element.Name.LocalName;
            Type type = tag.Contains('.')
                ? _app.GetTypes().First(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                : typeof(View).Assembly.GetType("Android.Widget." + tag);
            // Views get a null attribute set, and only the id is read below, unlike Android's
            // inflater, which applies every attribute of the layout element.
            View view = (View)Activator.CreateInstance(type, context, null);
            string id = (string)element.Attribute(_android + "id");
            view.Id = id == null ? 0 : _ids[id.Substring(id.IndexOf('/') + 1)];
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).AddView(build(child, context));
            }
            return view;
        }

        private Stream resource(string name) => _app.GetManifestResourceStream(name);

        private string screen()
        {
            StringBuilder s = new StringBuilder(_sent.ToString());
            _sent.Clear();
            object top = Stack.LastOrDefault();
            if (top is Activity activity)
            {
                s.Append('[').Append(activity.GetType().Name).Append("]\n");
                activity.Content?.Render(s, "  ");
                foreach (Dialog dialog in activity.Dialogs)
                {
                    s.Append(dialog).Append('\n');
                }
                if (activity.Popup != null)
                {
                    s.Append("menu: ").Append(activity.Popup).Append('\n');
                }
            }
            else
            {
                s.Append(top == null ? "[home screen]\n" : "[another app: " + top + "]\n");
            }
            if (_services.Count > 0)
            {
                s.Append("services: ").Append(string.Join(", ", _services.Select(x => x.GetType().Name))).Append('\n');
            }
            return s.Append(Locations).ToString();
        }

        /// <summary>The screen once the app has been idle for half a second, or after ten seconds.</summary>
        private string settled()
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (DateTime.UtcNow < end && (_queue.Count > 0 || _busy > 0 || ThreadPool.PendingWorkItemCount > 0 || DateTime.UtcNow - _lastWork < TimeSpan.FromMilliseconds(500)))
            {
                Thread.Sleep(20);
            }
            return OnUi(screen);
        }

        internal void Post(Action work)
        {
            try
            {
                _queue.Add(work);
            }
            catch (InvalidOperationException)
            {
                // The phone is off.
            }
        }

        private void onUi(Action action) => OnUi(() => { action(); return 0; });

        /// <summary>Runs f on the UI thread and waits for its result.</summary>
        public T OnUi<T>(Func<T> f)
        {
            if (OnUiThread)
            {
                return f();
            }
            Task<T> task = new Task<T>(f);
            Post(task.RunSynchronously);
            return task.GetAwaiter().GetResult();
        }

        internal bool OnUiThread => Thread.CurrentThread == _uiThread;

        private void loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (Action work in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    // The error is printed and the loop goes on, whereas an uncaught exception on
                    // Android's main thread ends the app's process.
                    _out.WriteLine("app crashed: " + e);
                }
                finally
                {
                    _lastWork = DateTime.UtcNow;
                    Interlocked.Decrement(ref _busy);
                }
            }
        }

        public void Dispose()
        {
            _alarms.ForEach(a => a.Dispose());
            _queue.CompleteAdding();
        }

        /// <summary>Runs await continuations on the UI thread; open async void calls keep the phone busy.</summary>
        private class UiContext : SynchronizationContext
        {
            private readonly Device _device;

            public UiContext(Device device) => _device = device;

            public override void Post(SendOrPostCallback d, object state) => _device.Post(() => d(state));

            public override void OperationStarted() => Interlocked.Increment(ref _device._busy);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _device._busy);
                _device._lastWork = DateTime.UtcNow;
            }
        }
    }
}
