// Stand-in for RoboContainer (not served by any registry): the dependency container the desktop program's classes are
// written for. Its callers use the [ContainerConstructor] mark (RoboContainer.Infection) and the RoboCore.V2.ObjectFactory
// container: one instance a type, built through the marked constructor (or the longest public one); an interface through
// its only implementation among the loaded assemblies or what was registered for it; Func<T> parameters as factories of new
// instances; T[] parameters as one instance of every implementation; child containers whose own registrations (a session,
// say) reach every service that depends on them, while the rest comes from the parent.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RoboContainer.Infection
{
    /// <summary>Marks the constructor the container uses when a class has several.</summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class ContainerConstructorAttribute : Attribute
    {
    }
}

namespace RoboCore.V2.ObjectFactory
{
    /// <summary>Builds objects, resolving constructor parameters recursively.</summary>
    public class Container : IDisposable
    {
        private readonly Container parent;
        private readonly object sync = new object();
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        private readonly HashSet<Type> building = new HashSet<Type>();
        private readonly List<IDisposable> owned = new List<IDisposable>();
        private readonly ConcurrentDictionary<Type, Func<Container, object>> factories = new ConcurrentDictionary<Type, Func<Container, object>>();
        private readonly ConcurrentDictionary<Type, Type> implementations = new ConcurrentDictionary<Type, Type>();
        private readonly ConcurrentDictionary<Type, bool> dependsOnOwn = new ConcurrentDictionary<Type, bool>();
        private bool disposed;

        public Container()
        {
        }

        private Container(Container parent)
        {
            this.parent = parent;
        }

        public T Get<T>() => (T)Get(typeof(T));

        /// <summary>
        /// One instance a type in this container. A child container builds the types that depend on its own registrations
        /// and takes every other one from its parent.
        /// </summary>
        public object Get(Type type)
        {
            lock (sync)
            {
                if (disposed) throw new ObjectDisposedException(nameof(Container));
                if (singletons.TryGetValue(type, out var existing)) return existing;
            }
            if (parent != null && !DependsOnOwnRegistrations(type, new HashSet<Type>()))
                return parent.Get(type);
            lock (sync)
            {
                if (singletons.TryGetValue(type, out var existing)) return existing;
                if (!building.Add(type))
                    throw new InvalidOperationException($"{type} depends on itself through its constructor parameters");
                try
                {
                    var built = Build(type, false);
                    singletons[type] = built;
                    if (built is IDisposable disposable && !ReferenceEquals(built, this)) owned.Add(disposable);
                    return built;
                }
                finally
                {
                    building.Remove(type);
                }
            }
        }

        public T Create<T>() => (T)Create(typeof(T));

        /// <summary>A new instance each call; its parameters are the container's instances.</summary>
        public object Create(Type type)
        {
            if (disposed) throw new ObjectDisposedException(nameof(Container));
            return Build(type, true);
        }

        public T[] GetAll<T>() => GetAll(typeof(T)).Cast<T>().ToArray();

        /// <summary>The instance of every implementation of the type.</summary>
        public object[] GetAll(Type type) => FindImplementations(type).Select(Get).ToArray();

        /// <summary>The type is built by the factory, once a container (every call for Func and Create).</summary>
        public void Register<TService>(Func<Container, TService> factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            factories[typeof(TService)] = c => factory(c);
            dependsOnOwn.Clear();
        }

        /// <summary>The container hands out this instance and leaves its disposal to the caller.</summary>
        public void RegisterInstance<TService>(TService instance)
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            lock (sync)
                singletons[typeof(TService)] = instance;
            factories[typeof(TService)] = c => instance;
            dependsOnOwn.Clear();
        }

        /// <summary>The service is the implementation's instance (for a service with several implementations).</summary>
        public void Register<TService, TImplementation>() where TImplementation : TService
        {
            implementations[typeof(TService)] = typeof(TImplementation);
            factories.TryRemove(typeof(TService), out _);
            dependsOnOwn.Clear();
        }

        /// <summary>A container whose registrations stay its own; the instances it builds are disposed with it.</summary>
        public Container MakeChild() => new Container(this);

        /// <summary>Disposes what this container built, the latest first.</summary>
        public void Dispose()
        {
            List<IDisposable> toDispose;
            lock (sync)
            {
                if (disposed) return;
                disposed = true;
                toDispose = owned.AsEnumerable().Reverse().ToList();
                owned.Clear();
                singletons.Clear();
            }
            foreach (var disposable in toDispose)
                disposable.Dispose();
        }

        /// <param name="fresh">An interface is built as a new instance of its implementation, not as the implementation's instance.</param>
        private object Build(Type type, bool fresh)
        {
            var factory = FindFactory(type);
            if (factory != null) return factory(this);
            if (type == typeof(Container)) return this;
            if (IsFactoryType(type, out var created)) return MakeFactory(created);
            if (type.IsArray) return ToArray(type.GetElementType(), GetAll(type.GetElementType()));
            var implementation = FindImplementation(type);
            if (implementation != type) return fresh ? Build(implementation, true) : Get(implementation);
            var ctor = ChooseConstructor(type);
            var arguments = ctor.GetParameters().Select(ResolveParameter).ToArray();
            return ctor.Invoke(arguments);
        }

        private object ResolveParameter(ParameterInfo parameter)
        {
            var type = parameter.ParameterType;
            if (parameter.HasDefaultValue && (type.IsValueType || type == typeof(string)) && FindFactory(type) == null)
                return parameter.DefaultValue;
            if (IsFactoryType(type, out var created)) return MakeFactory(created);
            if (type.IsArray) return ToArray(type.GetElementType(), GetAll(type.GetElementType()));
            return Get(type);
        }

        private Func<Container, object> FindFactory(Type type)
        {
            for (var container = this; container != null; container = container.parent)
                if (container.factories.TryGetValue(type, out var factory))
                    return factory;
            return null;
        }

        private Type FindImplementation(Type type)
        {
            var registered = RegisteredImplementation(type);
            if (registered != null) return registered;
            if (!type.IsInterface && !type.IsAbstract) return type;
            var found = FindImplementations(type);
            if (found.Count != 1)
                throw new InvalidOperationException($"No single implementation of {type} ({found.Count} found: {string.Join(", ", found)})");
            return found[0];
        }

        private Type RegisteredImplementation(Type type)
        {
            for (var container = this; container != null; container = container.parent)
                if (container.implementations.TryGetValue(type, out var registered))
                    return registered;
            return null;
        }

        private static readonly ConcurrentDictionary<Type, List<Type>> implementationsOf = new ConcurrentDictionary<Type, List<Type>>();

        private static List<Type> FindImplementations(Type type)
        {
            if (!type.IsInterface && !type.IsAbstract) return new List<Type> {type};
            if (implementationsOf.TryGetValue(type, out var known)) return known;
            var found = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(LoadableTypes)
                .Where(c => c.IsClass && !c.IsAbstract && !c.IsGenericTypeDefinition && type.IsAssignableFrom(c))
                .OrderBy(c => c.FullName, StringComparer.Ordinal)
                .ToList();
            // An assembly loaded later may still bring the implementation, so a miss is not remembered.
            if (found.Count > 0) implementationsOf[type] = found;
            return found;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }

        private static ConstructorInfo ChooseConstructor(Type type)
        {
            var ctors = type.GetConstructors();
            return ctors.FirstOrDefault(c => c.IsDefined(typeof(RoboContainer.Infection.ContainerConstructorAttribute), false))
                   ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                   ?? throw new InvalidOperationException($"{type} has no public constructor");
        }

        private static bool IsFactoryType(Type type, out Type created)
        {
            created = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Func<>) ? type.GetGenericArguments()[0] : null;
            return created != null;
        }

        private object MakeFactory(Type created) =>
            typeof(Container).GetMethod(nameof(FactoryOf), BindingFlags.Instance | BindingFlags.NonPublic)
                             .MakeGenericMethod(created).Invoke(this, new object[0]);

        private Func<T> FactoryOf<T>() => Create<T>;

        private static Array ToArray(Type elementType, object[] items)
        {
            var array = Array.CreateInstance(elementType, items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }

        /// <summary>Whether building the type reaches a registration of this (child) container.</summary>
        private bool DependsOnOwnRegistrations(Type type, HashSet<Type> visiting)
        {
            if (dependsOnOwn.TryGetValue(type, out var known)) return known;
            if (factories.ContainsKey(type) || implementations.ContainsKey(type)) return true;
            if (!visiting.Add(type)) return false;
            bool result;
            if (type == typeof(Container) || type.IsPrimitive || type == typeof(string) || FindFactory(type) != null)
                result = false;
            else if (IsFactoryType(type, out var created))
                result = DependsOnOwnRegistrations(created, visiting);
            else if (type.IsArray)
                result = FindImplementations(type.GetElementType()).Any(t => DependsOnOwnRegistrations(t, visiting));
            else if (RegisteredImplementation(type) is Type registered)
                result = DependsOnOwnRegistrations(registered, visiting);
            else if (type.IsInterface || type.IsAbstract)
            {
                var found = FindImplementations(type);
                result = found.Count == 1 && DependsOnOwnRegistrations(found[0], visiting);
            }
            else
                result = type.GetConstructors().Length > 0 &&
                         ChooseConstructor(type).GetParameters().Any(p => DependsOnOwnRegistrations(p.ParameterType, visiting));
            visiting.Remove(type);
            dependsOnOwn[type] = result;
            return result;
        }
    }
}
