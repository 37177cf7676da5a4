using System;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;

namespace Renridor.ServiceDesk.Infrastructure.Core
{
    /// <summary>
    /// Writes the log through log4net, under the logger named after the source's type.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Reads the log4net section of the application's configuration file.
        /// </summary>
        public static void ConfigureFromAppConfigFile()
        {
            XmlConfigurator.Configure(LogManager.GetRepository(typeof(Logger).Assembly));
        }

        /// <summary>
        /// The file of the configured file appender, the log that belongs to no instance.
        /// </summary>
        public static string InstanceIndenpendetLogPath
        {
            get
            {
                FileAppender appender = LogManager.GetRepository(typeof(Logger).Assembly).GetAppenders().OfType<FileAppender>().FirstOrDefault();
                return appender == null ? "" : appender.File.Replace('/', '\\');
            }
        }

        public static void Debug(object source, string format, params object[] args)
        {
            Debug(source, null, format, args);
        }

        public static void Debug(object source, Exception exception, string format, params object[] args)
        {
            ILog log = For(source);
            if (log.IsDebugEnabled) log.Debug(Format(format, args), exception);
        }

        public static void Info(object source, string format, params object[] args)
        {
            Info(source, null, format, args);
        }

        public static void Info(object source, Exception exception, string format, params object[] args)
        {
            ILog log = For(source);
            if (log.IsInfoEnabled) log.Info(Format(format, args), exception);
        }

        public static void Warn(object source, string format, params object[] args)
        {
            Warn(source, null, format, args);
        }

        public static void Warn(object source, Exception exception, string format, params object[] args)
        {
            ILog log = For(source);
            if (log.IsWarnEnabled) log.Warn(Format(format, args), exception);
        }

        public static void Error(object source, string format, params object[] args)
        {
            Error(source, null, format, args);
        }

        public static void Error(object source, Exception exception, string format, params object[] args)
        {
            ILog log = For(source);
            if (log.IsErrorEnabled) log.Error(Format(format, args), exception);
        }

        private static ILog For(object source)
        {
            return LogManager.GetLogger(typeof(Logger).Assembly, source as Type ?? (source == null ? typeof(Logger) : source.GetType()));
        }

        /// <summary>
        /// A message without arguments is written as it is, so braces in it do no harm.
        /// </summary>
        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
