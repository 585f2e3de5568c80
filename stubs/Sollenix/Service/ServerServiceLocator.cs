// Stand-in for the server engine that this service hosts. The engine is not among these sources
// and is not rebuilt: it only logs that it started and stopped.
using System;

using Sollenix.Commons.Utils;
using TinyIoC;

namespace Sollenix.Service
{
    public static class ServerServiceLocator
    {
        private static readonly Lazy<TinyIoCContainer> m_IoC = new Lazy<TinyIoCContainer>(() => new TinyIoCContainer());

        /// <summary>The engine's container, made on first use.</summary>
        public static TinyIoCContainer IoC
        {
            get { return m_IoC.Value; }
        }

        public static void Start()
        {
            Logger.Info("Server engine started");
        }

        public static void Stop()
        {
            Logger.Info("Server engine stopped");
        }
    }
}
