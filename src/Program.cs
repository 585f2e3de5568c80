/*
 * Starts the process either as a console host or as a Windows service. Main reads the startup
 * flags first and configures logging next, so every later log call goes to the service log
 * directory. It then moves the current directory to the executable's folder. Console mode starts
 * and stops ServerServiceLocator itself around a wait on standard input. Otherwise a
 * SollenixService is handed to the service control manager.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

using Sollenix.Commons.Application;
using Sollenix.Commons.Utils;
using Sollenix.Global;
using Sollenix.Service;

namespace JalroNor
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            StartupFlags.Initialize(args);

            ConfigureLogging();

			using (TimeWatcher.Start(TimeWatcher.BaseInit))
			{
				// The format arguments are swapped, so the message reads from the current
				// directory to the base directory.
				Logger.Info("Setting CurrentDir from {1} to {0}", AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory);
				Logger.Info("Application version is {0}", ApplicationUtils.ProductVersion);
				Logger.Flush();
				// A service process does not start in its own folder, so relative paths used later
				// only resolve against the executable's folder after this line.
				Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			}

            using (TimeWatcher.Start(TimeWatcher.SelectWorkingType))
			{
				if (StartupFlags.ConsoleMode)
				{
					GoToConsoleMode();
					return;
				}
			}
			
			Logger.Info("Run as Windows service.");
			
			// Blocks until the service stops. The service's OnStart later lowers the log level to
			// Info.
			ServiceBase.Run(new SollenixService());
		}

        private static void GoToConsoleMode()
        {
            try
            {
                Console.WriteLine("Starting service in console mode ...");

                // A null container is only logged here. Start is still attempted, and any
                // exception it throws is printed by the catch below.
                if (ServerServiceLocator.IoC == null)
                {
                    Logger.Error("Cannot initialize IOC");
                }

                ServerServiceLocator.Start();

                Console.WriteLine("Running...");
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }

            string cmd;
            // Waits until a line equal to "close" is typed or the input ends. The comparison is
            // exact: case-sensitive and untrimmed.
            do
            {
                cmd = Console.ReadLine();
            }
            while (cmd != null && cmd != "close");

            try
            {
                Console.WriteLine("Stopping service...");
                ServerServiceLocator.Stop();

                Console.WriteLine("Service has been stopped.");
            }
            catch(Exception ex)
            {
                Console.WriteLine("Stopping service has been failed with error:");
                Console.WriteLine(ex);
                Console.ReadLine();
            }
        }

        private static void ConfigureLogging()
        {
            Logger.Location = Sollenix.Global.Settings.Locations.ServiceLogDirectory;
            Logger.BaseFileName = Sollenix.Global.Settings.Locations.CreateServiceLogFileName();
            Logger.AutoFlush = true;
            // Verbose stays in effect for console mode. A running service replaces it in OnStart.
            Logger.Level = TraceLevel.Verbose;
            Logger.ClearLogs(3);
        }
    }
}
