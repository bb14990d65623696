// Stand-in for Prism (Prism, Prism.Ioc: the application base, container interfaces, RegisterForNavigation), written from the app's callers.
using System;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Lets a platform project add its own registrations before the app's.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// The application: its constructor makes the container, runs RegisterTypes, then OnInitialized,
    /// where the app does its first navigation through NavigationService.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        public IContainerProvider Container { get; }

        protected INavigationService NavigationService { get; set; }

        protected PrismApplicationBase(IPlatformInitializer initializer = null)
        {
            var container = CreateContainerExtension();
            Container = container;
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            // Each view model gets a navigation service bound to its own page.
            ViewModelLocator.Factory = (view, type) =>
                container.Resolve(type, (typeof(INavigationService), new PageNavigationService(container, view as Page)));
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            NavigationService = new PageNavigationService(container, null);
            OnInitialized();
        }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>Registers `to` for `from`; with a name, it is resolved only by that name.</summary>
        IContainerRegistry Register(Type from, Type to, string name = null);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterInstance(Type type, object instance);
    }

    public interface IContainerProvider
    {
        /// <summary>Creates by constructor injection; `parameters` give the instance for a constructor parameter of that type.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);

        object Resolve(Type type, string name, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
    }

    public static class IContainerRegistryExtensions
    {
        /// <summary>Registers a page under a navigation name (its class name when none is given).</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            return containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        /// <summary>Registers a page under a navigation name and the view model it gets.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page where TViewModel : class
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            return containerRegistry.RegisterForNavigation<TView>(name);
        }
    }
}
