using System;
using Castle.Core.Logging;
using Microsoft.Extensions.Logging;

namespace WePlatform.Web
{
    /// <summary>
    /// Hands the Castle loggers that ABP and LogHelper write to on to the host's logging, so that the host's
    /// providers (its console) and its level settings (appsettings "Logging") apply to them.
    /// </summary>
    public class HostLoggerFactory : AbstractLoggerFactory
    {
        private readonly Microsoft.Extensions.Logging.ILoggerFactory _hostFactory;

        public HostLoggerFactory(Microsoft.Extensions.Logging.ILoggerFactory hostFactory)
        {
            _hostFactory = hostFactory;
        }

        public override Castle.Core.Logging.ILogger Create(string name) => new HostLogger(_hostFactory, name);

        public override Castle.Core.Logging.ILogger Create(string name, LoggerLevel level) => Create(name);

        private class HostLogger : LevelFilteredLogger
        {
            private readonly Microsoft.Extensions.Logging.ILoggerFactory _hostFactory;
            private readonly Microsoft.Extensions.Logging.ILogger _logger;

            public HostLogger(Microsoft.Extensions.Logging.ILoggerFactory hostFactory, string name) : base(name, LoggerLevel.Trace)
            {
                _hostFactory = hostFactory;
                _logger = hostFactory.CreateLogger(name);
            }

            public override Castle.Core.Logging.ILogger CreateChildLogger(string loggerName) =>
                new HostLogger(_hostFactory, Name + "." + loggerName);

            // Castle counts from Fatal = 1 up to Trace = 6, the host from Trace = 0 up to Critical = 5.
            protected override void Log(LoggerLevel loggerLevel, string loggerName, string message, Exception exception) =>
                _logger.Log((LogLevel)(6 - (int)loggerLevel), exception, message);
        }
    }
}
