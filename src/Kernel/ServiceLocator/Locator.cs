using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Kernel.ServiceLocator
{
    /// <summary>
    /// Registry of singleton services, keyed by the type they are resolved and injected as.
    /// </summary>
    public static class Locator
    {
        private const BindingFlags StaticFields = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private static readonly HashSet<object> _awakened = new HashSet<object>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Creates a T and registers it as T, replacing an earlier registration of T.
        /// </summary>
        public static void RegisterSingleton<T>() where T : class
        {
            Register(typeof(T), Create(typeof(T)));
        }

        /// <summary>
        /// Creates a TImpl and registers it as TService, replacing an earlier registration of
        /// TService.
        /// </summary>
        public static void RegisterSingleton<TService, TImpl>() where TImpl : class, TService
        {
            Register(typeof(TService), Create(typeof(TImpl)));
        }

        /// <summary>
        /// Registers one instance of every class marked [RegisterSingleton(typeof(X))] under each X.
        /// </summary>
        public static void RegisterSingletons(Assembly[] assemblies)
        {
            foreach (var type in GetTypes(assemblies))
            {
                var attributes = type.GetCustomAttributes<RegisterSingletonAttribute>(false).ToArray();
                if (attributes.Length == 0)
                    continue;

                var instance = Create(type);
                foreach (var attribute in attributes)
                    Register(attribute.ServiceType, instance);
            }
        }

        /// <summary>
        /// Every static field marked [StaticInject] in the assemblies, whatever its visibility.
        /// </summary>
        public static IEnumerable<FieldInfo> FindStaticFields(Assembly[] assemblies)
        {
            return GetTypes(assemblies)
                .Where(type => !type.ContainsGenericParameters)
                .SelectMany(type => type.GetFields(StaticFields))
                .Where(field => field.IsDefined(typeof(StaticInjectAttribute), false))
                .ToList();
        }

        /// <summary>
        /// Sets each field to the service registered for its type; fields of unregistered types
        /// keep their value.
        /// </summary>
        public static void InjectStaticFields(IEnumerable<FieldInfo> fields)
        {
            if (fields == null)
                return;

            foreach (var field in fields)
            {
                if (_services.TryGetValue(field.FieldType, out var service))
                    field.SetValue(null, service);
            }
        }

        /// <summary>
        /// The service registered as T, or null.
        /// </summary>
        public static T Resolve<T>()
        {
            return _services.TryGetValue(typeof(T), out var service) ? (T)service : default;
        }

        /// <summary>
        /// Calls Awake on each service not awakened since its registration or the last Reset.
        /// </summary>
        public static void ExecuteServices()
        {
            var awakened = true;
            while (awakened)
            {
                awakened = false;
                foreach (var service in Services())
                {
                    if (!_awakened.Add(service))
                        continue;

                    awakened = true;
                    (service as IService)?.Awake();
                }
            }
        }

        /// <summary>
        /// Calls Reset on every service; the next ExecuteServices awakens them again.
        /// </summary>
        public static void Reset()
        {
            foreach (var service in Services())
                (service as IService)?.Reset();

            _awakened.Clear();
        }

        /// <summary>
        /// Calls Destroy on every service and empties the registry.
        /// </summary>
        public static void Destroy()
        {
            foreach (var service in Services())
                (service as IService)?.Destroy();

            _services.Clear();
            _awakened.Clear();
        }

        private static void Register(Type serviceType, object instance)
        {
            _services.TryGetValue(serviceType, out var previous);
            _services[serviceType] = instance;

            // The replaced instance is dropped (unless it is still registered under another type),
            // so what its Awake set up, such as router subscriptions, is released.
            if (previous == null || ReferenceEquals(previous, instance) || _services.Values.Contains(previous, ReferenceEqualityComparer.Instance))
                return;

            if (_awakened.Remove(previous) && previous is IService service)
            {
                service.Reset();
                service.Destroy();
            }
        }

        private static List<object> Services()
        {
            return _services.Values.Distinct(ReferenceEqualityComparer.Instance).ToList();
        }

        private static object Create(Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        private static IEnumerable<Type> GetTypes(Assembly[] assemblies)
        {
            foreach (var assembly in assemblies ?? Array.Empty<Assembly>())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types)
                    yield return type;
            }
        }
    }
}
