using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Sollenix.Commons.Utils
{
    /// <summary>
    /// Appends one line an entry, with its time and level, to the file <see cref="BaseFileName"/>
    /// in the folder <see cref="Location"/>. Safe to call from several threads at once.
    /// </summary>
    public static class Logger
    {
        private static readonly object m_Lock = new object();
        private static readonly StringBuilder m_Pending = new StringBuilder();

        /// <summary>The folder of the log files; it is made when missing.</summary>
        public static string Location { get; set; }

        /// <summary>The name of the file that entries are appended to.</summary>
        public static string BaseFileName { get; set; }

        /// <summary>When true, each entry is written out at once; otherwise on <see cref="Flush"/>.</summary>
        public static bool AutoFlush { get; set; }

        /// <summary>Entries above this level are dropped.</summary>
        public static TraceLevel Level { get; set; }

        public static void Info(string format, params object[] args)
        {
            Write(TraceLevel.Info, "INFO", format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write(TraceLevel.Warning, "WARN", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write(TraceLevel.Error, "ERROR", format, args);
        }

        public static void Fatal(string format, params object[] args)
        {
            Write(TraceLevel.Error, "FATAL", format, args);
        }

        /// <summary>
        /// Writes out the entries that are held.
        /// </summary>
        public static void Flush()
        {
            lock (m_Lock)
            {
                if (m_Pending.Length == 0)
                {
                    return;
                }

                Directory.CreateDirectory(Location);
                File.AppendAllText(Path.Combine(Location, BaseFileName), m_Pending.ToString());
                m_Pending.Clear();
            }
        }

        /// <summary>
        /// Deletes the older .log files in <see cref="Location"/> so that the <paramref name="keepCount"/> newest stay.
        /// </summary>
        public static void ClearLogs(int keepCount)
        {
            FileInfo[] files = Directory.CreateDirectory(Location).GetFiles("*.log");
            foreach (FileInfo file in files.OrderByDescending(f => f.LastWriteTimeUtc).Skip(keepCount))
            {
                file.Delete();
            }
        }

        private static void Write(TraceLevel level, string label, string format, object[] args)
        {
            if (level > Level)
            {
                return;
            }

            lock (m_Lock)
            {
                m_Pending.AppendFormat("{0:yyyy-MM-dd HH:mm:ss.fff} {1} ", DateTime.Now, label)
                    .AppendFormat(format, args)
                    .AppendLine();
                if (AutoFlush)
                {
                    Flush();
                }
            }
        }
    }
}
