using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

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

        /// <summary>
        /// Writes the lines of the help-desk instance the current request is addressed to into the given
        /// file, through the appenders of the log4net section; the other lines stay in the configured file.
        /// </summary>
        public static void ConfigureInstanceLog(string file)
        {
            string instance = AttributeIoCContainer.InstanceKey();
            if (LoggerManager.RepositorySelector.ExistsRepository(instance)) return;
            var section = (XmlElement)((XmlElement)ConfigurationManager.GetSection("log4net")).CloneNode(true);
            foreach (XmlElement appenderFile in section.SelectNodes("appender/file")) appenderFile.SetAttribute("value", file);
            XmlConfigurator.Configure(LogManager.CreateRepository(instance), section);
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
            Type type = source as Type ?? (source == null ? typeof(Logger) : source.GetType());
            string instance = AttributeIoCContainer.InstanceKey();
            return LoggerManager.RepositorySelector.ExistsRepository(instance) ? LogManager.GetLogger(instance, type) : LogManager.GetLogger(typeof(Logger).Assembly, type);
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
