// Stand-in for Prism's Prism.Unity.PrismApplication (Prism.Unity 8): container set-up, the app's
// registrations, then the shell created and shown, as QuickCastUI's App uses it.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ConfigureViewModelLocator();
            var container = new UnityContainerExtension();
            Container = container;
            container.Instance.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.Instance.RegisterSingleton<IRegionManager, RegionManager>();
            container.Instance.RegisterSingleton<IDialogService, DialogService>();
            RegisterTypes(container);
            // The shell is shown at once here; Prism sets MainWindow in InitializeShell, loads
            // modules, then shows it in the overridable OnInitialized.
            var shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                shell.Show();
            }
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.DefaultViewModelFactory = type => Container.Resolve(type);
        }
    }
}
