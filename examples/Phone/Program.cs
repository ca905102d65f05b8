// The start: turns on the device stand-in with the app, launches it and takes commands from the keyboard.
using System;
using Android.App;

using (Device device = Device.Boot(typeof(ActionRadar.Droid.Activities.UILApplication).Assembly, Console.Out))
{
    device.Start();
    device.Serve(Console.In);
}
