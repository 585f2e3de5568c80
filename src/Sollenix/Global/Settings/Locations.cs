using System;
using System.IO;

namespace Sollenix.Global.Settings
{
    public static class Locations
    {
        /// <summary>
        /// The folder Logs beside the executable, whatever the current folder is.
        /// </summary>
        public static string ServiceLogDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"); }
        }

        /// <summary>
        /// A new log file name for this start, made from the time so that names sort by time.
        /// </summary>
        public static string CreateServiceLogFileName()
        {
            return string.Format("Service_{0:yyyyMMdd_HHmmss_fff}.log", DateTime.Now);
        }
    }
}
