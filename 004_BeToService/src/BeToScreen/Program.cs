/*
 * Entry point. It starts logging, builds a WPF application that ends only on an explicit Shutdown,
 * creates the main window (whose constructor joins the bus), and runs the dispatcher loop.
 * Exceptions left unhandled on the UI thread are logged and marked handled, so the process keeps
 * running.
 */
using BeToService.Def;
using System;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using ZenleZo.Tools.Utils;

namespace BeToScreen
{
    internal class Program
    {
        public const string APP_EXE_NAME = "BeToScreen";
        public const string COMPANY = "Evritra";
        public const string PRODUCT = "BeTo";
        public const string SUB_PRODUCT = "BeTo Screen";

        public const string EXE_GUID = "DC27EF0E-3366-4134-9548-03A869C31B8C";

        [STAThread]
        public static void Main()
        {
            LogHelper.Init(COMPANY, PRODUCT, SUB_PRODUCT);
            var app = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            app.DispatcherUnhandledException += (s, e) => { LogHelper.Error(e.Exception.ToString()); e.Handled = true; };
            // The window stays hidden: it only joins the bus and runs the tasks it is given.
            new MainWindow();
            app.Run();
        }
    }
}
