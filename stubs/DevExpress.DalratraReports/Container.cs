// Stand-in for DevExpress.DalratraReports' service container (outside code, not served): registrations
// by instance or by type, with constructor injection; unregistered services resolve to null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.DalratraReports.Service.Native.ServiceContainer {
    public enum ContainerRegistrationKind { Transient, Shared, Singleton }

    public class DefaultContainer : IServiceProvider {
        public static DefaultContainer Current { get; set; } = new DefaultContainer();

        readonly Dictionary<Type, Func<object>> registrations = new Dictionary<Type, Func<object>>();

        public void RegisterInstance<T>(T instance) {
            lock(registrations)
                registrations[typeof(T)] = () => instance;
        }

        /// <summary>Transient builds a new instance on each resolve; Shared and Singleton build one and keep it.</summary>
        public void RegisterType<TService, TImplementation>(ContainerRegistrationKind kind = ContainerRegistrationKind.Transient) where TImplementation : TService {
            Func<object> create = () => Create(typeof(TImplementation));
            if(kind != ContainerRegistrationKind.Transient) {
                var lazy = new Lazy<object>(create);
                create = () => lazy.Value;
            }
            lock(registrations)
                registrations[typeof(TService)] = create;
        }

        public T Resolve<T>() => (T)GetService(typeof(T));
        public T GetService<T>() => Resolve<T>();

        public object GetService(Type serviceType) {
            Func<object> create;
            lock(registrations)
                registrations.TryGetValue(serviceType, out create);
            return create?.Invoke();
        }

        /// <summary>Calls the constructor with the most parameters, resolving each of them.</summary>
        object Create(Type type) {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return ctor.Invoke(ctor.GetParameters().Select(p => GetService(p.ParameterType)).ToArray());
        }
    }
}
