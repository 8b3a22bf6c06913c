// Stand-in for the package Volo.Abp.Timing (not served here): the clock that services read the time
// from. Registered by convention as a singleton, as IClock.
using System;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Timing
{
    public interface IClock
    {
        DateTime Now { get; }
    }

    /// <summary>
    /// Gives the machine's local time.
    /// </summary>
    public class Clock : IClock, ISingletonDependency
    {
        public virtual DateTime Now => DateTime.Now;
    }
}
