using System;
using System.Diagnostics;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace ZenleZo.Tools.Utils
{
    /// <summary>
    /// The process's log file on log4net, under LocalApplicationData\company\product\logs. The first Init
    /// sets it up; later calls, from the other parts of the same process, keep it. Lines logged before
    /// Init are dropped.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object initLock = new object();
        private static ILog log;

        public static void Init(string company, string product, string subProduct)
        {
            lock (initLock)
            {
                if (log != null)
                    return;
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), company, product, "logs");
                var layout = new PatternLayout("%date [%thread] %-5level %message%newline");
                layout.ActivateOptions();
                var appender = new RollingFileAppender()
                {
                    File = Path.Combine(dir, subProduct + ".log"),
                    AppendToFile = true,
                    RollingStyle = RollingFileAppender.RollingMode.Size,
                    MaximumFileSize = "10MB",
                    MaxSizeRollBackups = 5,
                    Layout = layout
                };
                appender.ActivateOptions();
                BasicConfigurator.Configure(LogManager.GetRepository(typeof(LogHelper).Assembly), appender);
                log = LogManager.GetLogger(typeof(LogHelper).Assembly, subProduct);
            }
        }

        public static void Info(string msg)
        {
            log?.Info(msg);
        }

        public static void Debug(string msg)
        {
            log?.Debug(msg);
        }

        public static void Error(string msg)
        {
            log?.Error(msg);
        }

        /// <summary>
        /// The message with the stack of its caller.
        /// </summary>
        public static void PrintStack(string msg)
        {
            log?.Debug(msg + Environment.NewLine + new StackTrace(1, true));
        }
    }
}
