// Stand-in for MvvmCross's IoC container (Mvx.IoCProvider): singletons by instance, factory or
// type, lazy construct-and-register, constructor injection, and the CreatableTypes scan helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// This stub builds a provider up front and lets it be replaced. In MvvmCross this property
        /// is read-only and stays null until the IoC provider has been initialized, normally during
        /// the app's setup.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; set; } = new MvxIoCProvider();
    }
}

namespace MvvmCross.IoC
{
    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterSingleton(Type interfaceType, object instance);
        void RegisterSingleton(Type interfaceType, Func<object> constructor);
        void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton(Type interfaceType, Type type);
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_lock)
                return _resolvers.ContainsKey(type);
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!TryResolve(type, out var resolved))
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = value as T;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock)
                _resolvers.TryGetValue(type, out resolver);
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be resolved or
        /// left at their defaults.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new MvxIoCResolveException($"Cannot construct {type.FullName}: it is abstract or an interface");
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                    continue;
                var arguments = parameters
                    .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                    .ToArray();
                return constructor.Invoke(arguments);
            }
            throw new MvxIoCResolveException($"No constructor of {type.FullName} has parameters that can all be resolved");
        }

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => RegisterSingleton(typeof(TInterface), instance);

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => RegisterSingleton(typeof(TInterface), () => constructor());

        public void RegisterSingleton(Type interfaceType, object instance)
        {
            lock (_lock)
                _resolvers[interfaceType] = () => instance;
        }

        public void RegisterSingleton(Type interfaceType, Func<object> constructor)
        {
            // Lazy<object> runs the constructor once and keeps its outcome, a null or a thrown
            // exception included, so a failed construction makes every later resolve fail the same
            // way. MvvmCross's singleton resolver keeps nothing until it has a non-null object, so
            // it tries the constructor again on the next resolve.
            var lazy = new Lazy<object>(constructor);
            lock (_lock)
                _resolvers[interfaceType] = () => lazy.Value;
        }

        public void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            lock (_lock)
                _resolvers[typeof(TInterface)] = () => IoCConstruct(typeof(TType));
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => LazyConstructAndRegisterSingleton(typeof(TInterface), typeof(TType));

        public void LazyConstructAndRegisterSingleton(Type interfaceType, Type type)
            => RegisterSingleton(interfaceType, () => IoCConstruct(type));
    }

    /// <summary>
    /// The CreatableTypes().EndingWith(..).AsInterfaces().RegisterAsLazySingleton() chain.
    /// </summary>
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                                              && t.GetConstructors().Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
            => types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                if (!pair.ServiceTypes.Any())
                    continue;
                var implementation = pair.ImplementationType;
                // As in RegisterSingleton, this Lazy also keeps a thrown exception, while
                // MvvmCross's lazy creator tries the construction again.
                var lazy = new Lazy<object>(() => Mvx.IoCProvider.IoCConstruct(implementation));
                foreach (var serviceType in pair.ServiceTypes)
                    Mvx.IoCProvider.RegisterSingleton(serviceType, () => lazy.Value);
            }
        }

        public class ServiceTypeAndImplementationTypePair
        {
            public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
            {
                ServiceTypes = serviceTypes;
                ImplementationType = implementationType;
            }

            public List<Type> ServiceTypes { get; }

            public Type ImplementationType { get; }
        }
    }
}
