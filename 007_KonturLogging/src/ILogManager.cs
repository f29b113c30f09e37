/*
 * Declares a source of ILog instances looked up by type or by name.
 */
using System;

namespace Kontur.Logging
{
        public interface ILogManager
        {
            ILog GetLogger(Type type);
            ILog GetLogger(string name = "");
        }
}
