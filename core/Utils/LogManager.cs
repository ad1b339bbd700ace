/*
 * Callers share the static Instance; each call builds the path, creates the Logs folder if needed
 * and appends one line, all under one lock.
 */
using System;
using System.IO;

namespace Eonevpn.Core.Utils
{
    /// <summary>
    /// Appends time-stamped lines to Logs/log.txt in the app's folder. A failed write is ignored.
    /// </summary>
    public class LogManager
    {
        public static LogManager Instance { get; } = new LogManager();

        private readonly object _lock = new object();

        public void Log(string message)
        {
            try
            {
                // The lock keeps lines written from several threads through this instance from
                // interleaving.
                lock (_lock)
                {
                    var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "log.txt");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
