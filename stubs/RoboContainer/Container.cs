// Stand-in for RoboContainer (not served by any registry): the dependency container the desktop program's classes are
// written for. Its callers use only the [ContainerConstructor] mark (RoboContainer.Infection) and the RoboCore.V2.ObjectFactory
// namespace; this small container builds classes through that marked constructor (or the only/longest public one).
using System;
using System.Collections.Concurrent;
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
    public class Container
    {
        private readonly ConcurrentDictionary<Type, Lazy<object>> singletons = new ConcurrentDictionary<Type, Lazy<object>>();

        public T Get<T>() => (T)Get(typeof(T));

        /// <summary>One instance a type, built once through its container constructor (an interface through its only implementation).</summary>
        public object Get(Type type)
        {
            return singletons.GetOrAdd(type, t => new Lazy<object>(() => Create(t))).Value;
        }

        public object Create(Type type)
        {
            if (type.IsInterface || type.IsAbstract)
            {
                var impl = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t)).ToList();
                if (impl.Count != 1) throw new InvalidOperationException($"No single implementation of {type} ({impl.Count} found)");
                return Get(impl[0]);
            }
            var ctors = type.GetConstructors();
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(RoboContainer.Infection.ContainerConstructorAttribute), false))
                       ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                       ?? throw new InvalidOperationException($"{type} has no public constructor");
            return ctor.Invoke(ctor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }
    }
}
