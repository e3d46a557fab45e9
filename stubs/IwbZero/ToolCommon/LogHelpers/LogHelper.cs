// Stand-in for the maker's framework (IwbZero), written from its callers: writes an error to the log of the caller's type.
using System;
using Abp.Dependency;
using Castle.Core.Logging;

namespace IwbZero.ToolCommon.LogHelpers
{
    public static class LogHelper
    {
        public static void LogError(object source, Exception exception) => Logger(source).Error(exception.Message, exception);

        public static void LogError(object source, string message) => Logger(source).Error(message);

        private static ILogger Logger(object source)
        {
            var type = source as Type ?? source?.GetType() ?? typeof(LogHelper);
            return IocManager.Instance.IsRegistered<ILoggerFactory>()
                ? IocManager.Instance.Resolve<ILoggerFactory>().Create(type)
                : Abp.Logging.LogHelper.Logger;
        }
    }
}
