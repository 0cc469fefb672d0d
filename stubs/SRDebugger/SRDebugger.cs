// Stand-in for the SRDebugger in-game debug console asset (SRF, SRF.Service, SRDebugger).
using System;
using System.Collections.Generic;

namespace SRF
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public static class SRFPlaceholder
    {
    }
}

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
            Increment = increment;
        }

        public double Increment { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NumberRangeAttribute : Attribute
    {
        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; private set; }
        public double Max { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class SortAttribute : Attribute
    {
        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }

        public int SortPriority { get; private set; }
    }
}

namespace SRDebugger.Internal
{
    /// <summary>Keeps the option containers handed to the debugger.</summary>
    public class InternalOptionsRegistry
    {
        private readonly List<object> containers = new List<object>();

        public void AddOptionContainer(object obj)
        {
            containers.Add(obj);
        }

        public IList<object> GetOptionContainers()
        {
            return containers.AsReadOnly();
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
