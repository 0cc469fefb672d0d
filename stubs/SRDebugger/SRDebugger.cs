// Stand-in for the SRDebugger in-game debug console asset (SRF, SRF.Service, SRDebugger).
using System;
using System.Collections.Generic;

namespace SRF.Service
{
    /// <summary>One lazily created instance per service type.</summary>
    public static class SRServiceManager
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static T GetService<T>() where T : class
        {
            lock (services)
            {
                if (!services.TryGetValue(typeof(T), out object service))
                {
                    service = Activator.CreateInstance(typeof(T), true);
                    services[typeof(T)] = service;
                }
                return (T)service;
            }
        }
    }
}

namespace SRDebugger
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IncrementAttribute : Attribute
    {
        public IncrementAttribute(double increment)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NumberRangeAttribute : Attribute
    {
        public NumberRangeAttribute(double min, double max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class SortAttribute : Attribute
    {
        public SortAttribute(int priority)
        {
        }
    }
}

namespace SRDebugger.Internal
{
    /// <summary>There is no debug panel here, so the option containers handed to it are not kept.</summary>
    public class InternalOptionsRegistry
    {
        public void AddOptionContainer(object obj)
        {
        }
    }
}

namespace SRDebugger.Services
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public interface IDebugService
    {
    }
}
