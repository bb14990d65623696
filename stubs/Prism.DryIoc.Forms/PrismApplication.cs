// Stand-in for Prism (Prism.DryIoc: PrismApplication and its container), written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Prism.Ioc;

namespace Prism.DryIoc
{
    /// <summary>The app's base class (XAML root prism:PrismApplication), with DryIocContainerExtension as container.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer = null) : base(initializer) { }

        protected override IContainerExtension CreateContainerExtension() => new DryIocContainerExtension();
    }

    /// <summary>
    /// Keeps registrations by (service type, name) and builds objects through their public constructor
    /// with the most parameters, resolving each parameter from the given instances or the registrations.
    /// </summary>
    public class DryIocContainerExtension : IContainerExtension
    {
        class Registration
        {
            public Type To;
            public bool Singleton;
            public object Instance;
        }

        readonly Dictionary<(Type, string), Registration> registrations = new Dictionary<(Type, string), Registration>();

        public IContainerRegistry Register(Type from, Type to, string name = null)
        {
            registrations[(from, name)] = new Registration { To = to };
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            registrations[(from, null)] = new Registration { To = to, Singleton = true };
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            registrations[(type, null)] = new Registration { To = instance.GetType(), Instance = instance };
            return this;
        }

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters) => Resolve(type, null, parameters);

        public object Resolve(Type type, string name, params (Type Type, object Instance)[] parameters)
        {
            if (registrations.TryGetValue((type, name), out var registration))
            {
                if (registration.Instance != null)
                    return registration.Instance;
                var created = Create(registration.To, parameters);
                if (registration.Singleton)
                    registration.Instance = created;
                return created;
            }
            if (name != null)
                throw new KeyNotFoundException($"Nothing is registered as '{name}'.");
            // An unregistered interface or abstract type throws InvalidOperationException in this
            // stub, whereas DryIoc throws its own ContainerException when it cannot resolve a
            // service.
            if (type.IsInterface || type.IsAbstract)
                throw new InvalidOperationException($"Nothing is registered for {type.FullName}.");
            return Create(type, parameters);
        }

        object Create(Type type, (Type Type, object Instance)[] parameters)
        {
            object Given(Type parameterType) => parameters.FirstOrDefault(g => parameterType.IsAssignableFrom(g.Type)).Instance;
            // The longest constructor whose parameters are all given or registered, else the longest one.
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => Given(p.ParameterType) != null || registrations.ContainsKey((p.ParameterType, null))))
                ?? constructors.FirstOrDefault()
                ?? throw new InvalidOperationException($"{type.FullName} has no public constructor.");
            var arguments = constructor.GetParameters().Select(p => Given(p.ParameterType) ?? Resolve(p.ParameterType)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
