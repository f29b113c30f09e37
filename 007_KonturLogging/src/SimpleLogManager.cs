/*
 * Hands out the single ILog given at construction for every requested type or name; both the type
 * and the name are ignored.
 */
using System;

namespace Kontur.Logging
{
    public sealed class SimpleLogManager : ILogManager
    {
        private readonly ILog log;

        public SimpleLogManager(ILog log)
        {
            this.log = log;
        }

        public ILog GetLogger(Type type)
        {
            return log;
        }

        public ILog GetLogger(string name)
        {
            return log;
        }
    }
}
