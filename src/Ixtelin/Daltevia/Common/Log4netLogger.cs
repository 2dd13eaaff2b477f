using System;

using log4net;

namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// Writes through the log4net logger named after the given type, so the program's log4net
    /// configuration decides where the traces go.
    /// </summary>
    public class Log4netLogger : ILogger
    {
        private readonly ILog _log;

        public Log4netLogger(Type type)
        {
            _log = LogManager.GetLogger(type);
        }

        public void Debug(string format, params object[] args)
        {
            _log.DebugFormat(format, args);
        }

        public void Error(Exception ex, string format, params object[] args)
        {
            _log.Error(string.Format(format, args), ex);
        }
    }
}
