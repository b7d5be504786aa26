// Stand-in for Prism's Prism.Services.Dialogs (Prism.Wpf 8): dialogs registered by name, their
// view model wired from ViewModelLocationProvider, shown in a modal host window that closes on
// RequestClose and hands the result to the caller's callback.
using System;
using System.Linq;
using System.Windows;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Prism's ButtonResult also has OK, Cancel, Abort, Retry and Ignore.
    /// </summary>
    public enum ButtonResult
    {
        None,
        Yes,
        No
    }

    public interface IDialogParameters
    {
        T GetValue<T>(string key);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
        /// <summary>
        /// Only the query constructor here; Prism's DialogParameters also has a parameterless one
        /// and an Add method.
        /// </summary>
        public DialogParameters(string query) : base(query)
        {
        }
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult(ButtonResult result)
        {
            Result = result;
        }

        public ButtonResult Result { get; }
    }

    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        string Title { get; }

        event Action<IDialogResult> RequestClose;
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    public class DialogService : IDialogService
    {
        readonly IContainerProvider mContainer;

        public DialogService(IContainerProvider container)
        {
            mContainer = container;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var view = (FrameworkElement)mContainer.Resolve(typeof(object), name);
            if (view.DataContext == null)
                view.DataContext = ViewModelLocationProvider.CreateViewModel(view);
            if (!(view.DataContext is IDialogAware aware))
                throw new InvalidOperationException("The view model of dialog " + name + " must implement IDialogAware.");

            IDialogResult result = new DialogResult(ButtonResult.None);
            // A plain Window here; Prism resolves an IDialogWindow from the container and styles
            // it from the view's Dialog.WindowStyle.
            var window = new Window
            {
                Content = view,
                Title = aware.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
            };
            Action<IDialogResult> requestClose = r => { result = r; window.Close(); };
            aware.RequestClose += requestClose;
            window.Closing += (s, e) => e.Cancel = !aware.CanCloseDialog();
            window.Closed += (s, e) =>
            {
                aware.RequestClose -= requestClose;
                aware.OnDialogClosed();
                window.Content = null;
                callback?.Invoke(result);
            };
            aware.OnDialogOpened(parameters);
            window.ShowDialog();
        }
    }
}

namespace Prism.Ioc
{
    public static class DialogRegistryExtensions
    {
        /// <summary>
        /// The view is kept in the container under the dialog's name; its view model is found
        /// through ViewModelLocationProvider when the dialog is shown.
        /// </summary>
        public static void RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry, string name)
        {
            containerRegistry.Register(typeof(object), typeof(TView), name);
            ViewModelLocationProvider.Register<TView, TViewModel>();
        }
    }
}
