// Stand-in for Prism's Prism.Mvvm (Prism.Core 8): the view to view-model map that QuickCastUI fills
// and the dialog service reads, view models being built by the container; and the change
// notification base that QuickCastUI's LanguageT raises its indexer's change through.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        static readonly Dictionary<Type, Type> mViewModels = new Dictionary<Type, Type>();

        internal static Func<Type, object> DefaultViewModelFactory;

        public static void Register<T, VM>()
        {
            mViewModels[typeof(T)] = typeof(VM);
        }

        /// <summary>
        /// The view model registered for the view's type, or null when none is.
        /// </summary>
        internal static object CreateViewModel(object view)
        {
            return mViewModels.TryGetValue(view.GetType(), out Type vm) ? DefaultViewModelFactory(vm) : null;
        }
    }

    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
