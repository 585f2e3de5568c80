/*
 * Hosts ServerServiceLocator inside a Windows service. OnStart launches a dedicated thread that
 * starts the locator and then blocks on an auto-reset event. OnStop and OnShutdown both go through
 * StopSollenixService, which stops the locator and then sets the event, so the thread logs its
 * exit and ends. If starting fails, the worker stops the service itself, which routes back through
 * OnStop.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

using Sollenix.Service;
using Sollenix.Commons.Application;
using Sollenix.Commons.Utils;

namespace JalroNor
{
    public class SollenixService : ServiceBase
    {
        private readonly Thread m_MainThread;
        private readonly AutoResetEvent m_ServiceStopEvent;
        private IContainer components;
        
        public SollenixService()
        {
            Logger.Info("Initializing windows service. Sollenix version is {0}", ApplicationUtils.ProductVersion);
			Logger.Flush();
			// A Thread can be started only once, so this object supports a single OnStart.
			m_MainThread = new Thread(StartSollenixService);
            // The event starts unsignalled. The worker blocks on it until StopSollenixService sets
            // it.
            m_ServiceStopEvent = new AutoResetEvent(false);
			InitializeComponent();
			Logger.Info("Finished initializing of the windows service");
		}
		
		void StartSollenixService()
		{
			try
			{
				Logger.Info("Initializing Sollenix Service");

                if (ServerServiceLocator.IoC == null)
                {
                    throw new Exception("Cannot initialize ServerServiceLocator");
                }

                ServerServiceLocator.Start();

				Logger.Info("Sollenix Service is started");

				// Keeps the worker alive while the service runs, and returns once
				// StopSollenixService sets the event.
				m_ServiceStopEvent.WaitOne();
				
				Logger.Info("Exiting Sollenix Windows service");
			}
			catch (Exception ex)
			{
				Logger.Fatal("Error on starting services: {0}.", ex);
				// Without a working engine the service reports itself stopped.
				Stop();
			}
		}
		
		void StopSollenixService()
		{
			try
			{
				Logger.Info("Stopping Sollenix Windows service");
				ServerServiceLocator.Stop();
				// The event is set only after the locator has stopped, so the worker's exit
				// message follows the shutdown.
				m_ServiceStopEvent.Set();
				Logger.Info("Finished stopping Sollenix Windows service");
				Logger.Flush();
			}
			catch (Exception ex)
			{
				Logger.Warn("Error while stopping service: {0}.", ex);
				// Setting the event on failure still releases the waiting worker.
				m_ServiceStopEvent.Set();
			}
		}
		
		protected override void OnStart(string[] args)
		{
			try
			{
				Logger.Info("Handling Windows service OnStart command. Args={0}", StringUtils.Join(", ", args));
				Logger.Flush();
				base.OnStart(args);
				
				SetLogLevel(args);
				// The locator starts on the worker thread, so OnStart returns to the control
				// manager without waiting for it.
				m_MainThread.Start();
			}
			catch (Exception ex)
			{
				Logger.Fatal("Error while starting Windows Service: {0}", ex);
				// Rethrowing makes ServiceBase report the start as failed.
				throw;
			}
		}
		
		protected override void OnStop()
		{
			try
			{
				Logger.Info("Handling Windows service OnStop command");
				base.OnStop();
				
				StopSollenixService();
			}
			catch (Exception ex)
			{
				Logger.Fatal("Error while stopping service: {0}", ex);
				throw;
			}
		}
		
		protected override void OnShutdown()
		{
			try
			{
				Logger.Info("Handling Windows service OnShutdown command");
				base.OnShutdown();
				
				StopSollenixService();
			}
			catch (Exception ex)
			{
				Logger.Fatal("Error on service shutdown {0}", ex);
				throw;
			}
		}
		
		private static void SetLogLevel(string[] args)
		{
            // A null array keeps the Verbose level set in Main. Any other array, even an empty
            // one, lowers the level to Info.
            if (args == null)
            {
                return;
            }

		    Logger.Level = TraceLevel.Info;
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ServiceName = "Sollenix service";
        }
	}
}
