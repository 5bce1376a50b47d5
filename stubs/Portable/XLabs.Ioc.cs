// Stand-in for XLabs.Ioc (XLabs.Core): the container and resolver MainActivity registers the
// device, display, app and secure storage in, and the view models resolve the device from.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public interface IDependencyContainer
    {
        IDependencyContainer Register<T>(T instance) where T : class;

        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;

        IResolver GetResolver();
    }

    /// <summary>
    /// An instance is handed out as registered; a function is called at each resolve.
    /// </summary>
    public class SimpleContainer : IDependencyContainer, IResolver
    {
        private readonly Dictionary<Type, Func<IResolver, object>> _registrations = new Dictionary<Type, Func<IResolver, object>>();

        public IDependencyContainer Register<T>(T instance) where T : class
        {
            return Register<T>(r => instance);
        }

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            lock (_registrations)
                _registrations[typeof(T)] = func;
            return this;
        }

        public IResolver GetResolver()
        {
            return this;
        }

        public T Resolve<T>() where T : class
        {
            Func<IResolver, object> func;
            lock (_registrations)
                _registrations.TryGetValue(typeof(T), out func);
            return func == null ? null : (T)func(this);
        }
    }

    public static class Resolver
    {
        private static IResolver _resolver;

        public static bool IsSet
        {
            get { return _resolver != null; }
        }

        public static void SetResolver(IResolver resolver)
        {
            _resolver = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            if (_resolver == null)
                throw new InvalidOperationException("IResolver not set.");
            return _resolver.Resolve<T>();
        }
    }
}
