/*
 * Starts and stops the Prism tray application. OnStartup sets up logging and a handler for
 * UI-thread exceptions, makes a newly launched copy end itself if another same-named process
 * exists, stores the process id and name, and starts the services singleton. base.OnStartup then
 * lets Prism register types, map view models and build the shell through CreateShell, which also
 * publishes the container through PrismHelper. When the services report they are ready, the device
 * info is published and the screen helper is started. On process exit the services, screen helper
 * and file transfer SDK are shut down.
 */
using System;
using System.Configuration;
using System.Windows;
using H.NotifyIcon;
using Prism.Ioc;
using Prism.Unity;
using QuickCastUI.Models;
using QuickCastUI.Utils;
using QuickCastUI.ViewModels;
using QuickCastUI.ViewModels.Dialog;
using QuickCastUI.Views;
using QuickCastUI.Views.Dialog;
using System.Diagnostics;
using Prism.Mvvm;
using System.Windows.Interop;
using ZenleZo;
using ZenleZo.Tools.Utils;
using System.Windows.Threading;
using ZenleZoScreen;

namespace QuickCastUI
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : PrismApplication
    {
        protected override Window CreateShell()
        {
            // Exposes the container through PrismHelper before the shell is resolved, so code
            // outside this class, such as the services-ready callback, can resolve from it.
            PrismHelper.Container = base.Container;
            return base.Container.Resolve<ShellWindow>();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            LogHelper.Init("Evritra", "QuickCast", "Quick Cast UI");
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processList = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (var process in processList)
            {
                // A same-named process with a different id is an earlier instance, so this new
                // process kills itself and the older one keeps running.
                if (process.Id != currentProcess.Id)
                {
                    currentProcess.Kill();
                    currentProcess.WaitForExit();
                    break;
                }
            }
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            GlobalProperty.ProcessId = currentProcess.Id;
            GlobalProperty.ProcessName = currentProcess.ProcessName;

            ZenleZo.Services.Instance.ServicesInited += Instance_ServicesInited;

            ZenleZo.Services.Instance.Init();

            // The flag is read before it is set below, so only a first launch sees 0 here.
            if (ZenleZo.Model.Setting.IsNotFirstLaunch == 0)
            {

            }
            ZenleZo.Model.Setting.IsNotFirstLaunch = 1;



            // Prism runs RegisterTypes, ConfigureViewModelLocator and CreateShell from here, so
            // the shell exists only after this call.
            base.OnStartup(e);

            TaskbarIcon _taskbarIcon = (TaskbarIcon)FindResource("Taskbar");
            // The tray icon is declared as the resource "Taskbar", not placed in a window, so it
            // must be created explicitly.
            _taskbarIcon.ForceCreate(false);


            LogHelper.Info("程序启动");
        }

        private void Instance_ServicesInited(object sender, bool e)
        {

            // BeginInvoke moves the work onto the UI thread and queues it behind the current
            // dispatcher work, so the shell and PrismHelper.Container are in place when it runs.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                PrismHelper.Container.Resolve<Prism.Events.IEventAggregator>().GetEvent<local_physical_device_info>().Publish(ZenleZo.Services.LocalDevice);
                string hardware_id = ZenleZo.Services.LocalDevice.hardware_id;
                ScreenHelper.Instance.Init(hardware_id);
            }));
        }

        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Errors during teardown are ignored because the process is already exiting.
            try
            {
                ZenleZo.Services.Instance.Uninit();
                ScreenHelper.Instance.UnInit();
                FileTransferHelper.Instance.SdkUnInit();
            }
            catch (Exception)
            {
            }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var errorMessage = string.Format("App_DispatcherUnhandledException:{0}{1}{2}", e.Exception.Message, Environment.NewLine, e.Exception.StackTrace);
            LogHelper.Error(errorMessage);
            // Marking the exception handled keeps the application running after it is logged.
            e.Handled = true;
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Dialog callers must request this exact name to get DialogYesOrNo with its view
            // model.
            containerRegistry.RegisterDialog<DialogYesOrNo, DialogYesOrNoViewModel>("DialogYesOrNoDialog");
        }

        protected override void ConfigureViewModelLocator()
        {
            base.ConfigureViewModelLocator();
            // Pairs ShellWindow with ShellWindowViewModel explicitly instead of relying on the
            // naming convention.
            ViewModelLocationProvider.Register<ShellWindow, ShellWindowViewModel>();
        }


    }
}
