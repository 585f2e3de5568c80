using System;
using System.Diagnostics;

namespace Sollenix.Commons.Utils
{
    /// <summary>
    /// Times a phase: disposing the watcher logs the phase's name and the milliseconds since it started.
    /// </summary>
    public sealed class TimeWatcher : IDisposable
    {
        /// <summary>The phase that prepares the current folder and logs the version.</summary>
        public const string BaseInit = "BaseInit";

        /// <summary>The phase that chooses between console and service mode.</summary>
        public const string SelectWorkingType = "SelectWorkingType";

        private readonly string m_Name;
        private readonly Stopwatch m_Stopwatch = Stopwatch.StartNew();

        private TimeWatcher(string name)
        {
            m_Name = name;
        }

        public static IDisposable Start(string name)
        {
            return new TimeWatcher(name);
        }

        public void Dispose()
        {
            Logger.Info("{0} took {1} ms", m_Name, m_Stopwatch.ElapsedMilliseconds);
        }
    }
}
