using System;

namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// The logging calls the library makes; format and args follow string.Format.
    /// </summary>
    public interface ILogger
    {
        void Debug(string format, params object[] args);

        void Error(Exception ex, string format, params object[] args);
    }
}
