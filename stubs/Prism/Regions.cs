// Stand-in for Prism's Prism.Regions (Prism.Wpf 8): regions on ContentControls named by
// RegionManager.RegionName, views registered with a region and built by the container, the first
// one shown, and navigation to the region's view whose type name matches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Common;
using Prism.Ioc;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string source);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationParameters : ParametersBase
    {
    }

    public class NavigationContext
    {
        public NavigationContext(NavigationParameters parameters)
        {
            Parameters = parameters;
        }

        public NavigationParameters Parameters { get; }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        static readonly Dictionary<string, ContentControl> mHosts = new Dictionary<string, ContentControl>();

        static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ContentControl hosts: any other element fails this cast, where Prism also
            // adapts ItemsControl and Selector.
            mHosts[(string)e.NewValue] = (ContentControl)d;
        }

        readonly Dictionary<string, List<object>> mViews = new Dictionary<string, List<object>>();
        readonly IContainerProvider mContainer;

        public RegionManager(IContainerProvider container)
        {
            mContainer = container;
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!mViews.ContainsKey(regionName))
                mViews[regionName] = new List<object>();
            // The view is built at once here; Prism records the type and builds the view when the
            // region is created.
            var view = mContainer.Resolve(viewType);
            mViews[regionName].Add(view);
            if (mHosts.TryGetValue(regionName, out ContentControl host) && host.Content == null)
                host.Content = view;
            return this;
        }

        public void RequestNavigate(string regionName, string source)
        {
            var context = new NavigationContext(new NavigationParameters());
            if (!mHosts.TryGetValue(regionName, out ContentControl host) || !mViews.ContainsKey(regionName))
                return;
            // Source must equal a type name, so no query is parsed and the parameters stay empty;
            // with no match nothing happens, where Prism resolves a new view by that name.
            var view = mViews[regionName].FirstOrDefault(v => v.GetType().Name == source && (NavigationAware(v)?.IsNavigationTarget(context) ?? true));
            if (view == null)
                return;
            NavigationAware(host.Content)?.OnNavigatedFrom(context);
            host.Content = view;
            NavigationAware(view)?.OnNavigatedTo(context);
        }

        static INavigationAware NavigationAware(object view)
        {
            return view as INavigationAware ?? (view as FrameworkElement)?.DataContext as INavigationAware;
        }
    }
}
