/*
 * Maps an abstraction type to a concrete class and builds instances with Activator.CreateInstance,
 * so every registered class needs a public parameterless constructor. One process-wide locator is
 * reached through Current. Its registrations and cached shared objects live in two dictionaries
 * guarded by a single lock. Register must run before Get for a type, otherwise Get throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services
{
    /// <summary>
    /// The program's container. A registered class that is IDisposable belongs to its caller, so every
    /// Get hands out a new one; any other class is created once and shared, unless forceNewInstance asks
    /// for a new one.
    /// </summary>
    public class ServiceLocator : IServiceLocator
    {
        /// <summary>
        /// Built by the static initializer, so Current never returns null.
        /// </summary>
        private static readonly ServiceLocator instance = new ServiceLocator();

        private readonly Dictionary<Type, Type> registrations = new Dictionary<Type, Type>();
        /// <summary>
        /// Keyed by the requested abstraction, not by the implementation, so two abstractions
        /// mapped to the same class each get their own shared object.
        /// </summary>
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private readonly object sync = new object();

        public static IServiceLocator Current => instance;

        public void UnregisterAll()
        {
            lock (sync)
            {
                registrations.Clear();
                instances.Clear();
            }
        }

        public void Register<T, TImpl>() where TImpl : class, T
        {
            lock (sync)
            {
                // The indexer replaces an earlier mapping instead of throwing on a duplicate. The
                // cached object is dropped so a later Get builds the new class instead of
                // returning one of the old.
                registrations[typeof(T)] = typeof(TImpl);
                instances.Remove(typeof(T));
            }
        }

        public void Unregister<T>()
        {
            lock (sync)
            {
                registrations.Remove(typeof(T));
                instances.Remove(typeof(T));
            }
        }

        public T Get<T>(bool forceNewInstance = false)
        {
            Type implementation;
            lock (sync)
            {
                if (!registrations.TryGetValue(typeof(T), out implementation))
                {
                    throw new InvalidOperationException($"Nothing is registered for {typeof(T).FullName}.");
                }

                if (!forceNewInstance && !typeof(IDisposable).IsAssignableFrom(implementation)
                    && instances.TryGetValue(typeof(T), out object existing))
                {
                    return (T)existing;
                }
            }

            // Construction happens outside the lock, so a slow constructor does not hold up other
            // threads' lookups.
            var created = (T)Activator.CreateInstance(implementation);

            if (!forceNewInstance && !typeof(IDisposable).IsAssignableFrom(implementation))
            {
                lock (sync)
                {
                    // Two threads can both miss the cache and construct an object. The first to
                    // store it wins and the other's object is discarded, so every caller still
                    // receives the same shared instance.
                    if (instances.TryGetValue(typeof(T), out object existing))
                    {
                        return (T)existing;
                    }

                    instances[typeof(T)] = created;
                }
            }

            return created;
        }
    }
}
