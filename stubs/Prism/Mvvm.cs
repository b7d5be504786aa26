// Stand-in for Prism's Prism.Mvvm (Prism.Core 8): the view to view-model map that QuickCastUI fills
// and the dialog service reads; view models are built by the container.
using System;
using System.Collections.Generic;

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
}
