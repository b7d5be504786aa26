using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using global::ZenleZo;
using global::ZenleZo.Bluetooth;
using global::ZenleZo.Model;
using global::ZenleZo.Utils;

namespace Tests.ZenleZo
{
    public static class TempHome
    {
        /// <summary>
        /// Points the user's folders (HOME, LocalApplicationData) at a fresh temp folder before any test
        /// runs.
        /// </summary>
        [ModuleInitializer]
        internal static void Use()
        {
            string home = Path.Combine(Path.GetTempPath(), "quickcast-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, ".local", "share")).FullName);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(home, true);
        }
    }

    /// <summary>
    /// The BLE and Wi-Fi singletons build WinRT objects in their constructors, which throw here. They are
    /// put in place without those objects: BleWatcher with its fields as its constructor sets them up to
    /// the WinRT watcher, BlePublisher and WifiHelper bare (BLE publishing off). Services then starts
    /// through its own Init, once per test run.
    /// </summary>
    public static class ZenleZoOnLinux
    {
        public const string RoomName = "Room 7";

        public static readonly BleWatcher Watcher = (BleWatcher)RuntimeHelpers.GetUninitializedObject(typeof(BleWatcher));
        public static readonly BlePublisher Publisher = (BlePublisher)RuntimeHelpers.GetUninitializedObject(typeof(BlePublisher));
        public static readonly int InitedPort;
        public static readonly bool? Inited;

        static ZenleZoOnLinux()
        {
            try
            {
                typeof(BleWatcher).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes).Invoke(Watcher, null);
            }
            catch (TargetInvocationException)
            {
            }
            SetStatic(typeof(BleWatcher), "instance", Watcher);
            SetStatic(typeof(BlePublisher), "instance", Publisher);
            SetStatic(typeof(WifiHelper), "instance", RuntimeHelpers.GetUninitializedObject(typeof(WifiHelper)));

            Setting.Instance.SetValue("RoomName", RoomName);
            var inited = new ManualResetEventSlim();
            bool? result = null;
            Services.Instance.ServicesInited += (sender, e) => { result = e; inited.Set(); };
            Services.Instance.Init();
            inited.Wait(TimeSpan.FromSeconds(30));
            Inited = result;
            InitedPort = Services.LocalDevice.port;
        }

        public static void Raise<T>(string eventName, T msg)
        {
            var handler = (EventHandler<T>)Get(Watcher, eventName);
            handler?.Invoke(Watcher, msg);
        }

        public static object Get(object obj, string field)
        {
            return obj.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        public static void Set(object obj, string field, object value)
        {
            obj.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(obj, value);
        }

        public static object Call(object obj, string method, params object[] args)
        {
            return obj.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obj, args);
        }

        private static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }
}
