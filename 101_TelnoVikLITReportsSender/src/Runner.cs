/*
 * Chooses the application from the command-line arguments and returns false when the factory
 * yields none. Otherwise it shows the application's form and disposes the application afterwards.
 * The form receives the arguments without the test switch, and the same cleaned arguments are
 * logged.
 */
using System;
using System.Collections.Generic;
using log4net;
using TelnoVik.LIT.ReportsSender.Applications;
using TelnoVik.LIT.ReportsSender.Applications.Detectors;

namespace TelnoVik.LIT.ReportsSender
{
    public static class Runner
    {
        public static bool Run(string[] args)
        {
            var application = StandartApplicationFactory.CreateApplication(ApplicationNameDetector.DetectFor(args));
            if (application == null)
                return false;
            using (application)
            {
                var argsProcessed = ProcessArgs(args);
                log.Info($"Application: {application.GetType().Name}; Parameters: {string.Join(" ", argsProcessed)}");
                return application.ShowForm(argsProcessed, null);
            }
        }

        private static string[] ProcessArgs(ICollection<string> args)
        {
            var pArgs = new List<string>(args.Count);
            pArgs.AddRange(args);

            // Only the first argument containing "test" anywhere is removed; the match is a
            // substring match, so "--testmode" also counts.
            var test = pArgs.Find(parameter => parameter.Contains("test"));
            if (test != null)
                pArgs.Remove(test); //выпилить ключ из аргументов

            return pArgs.ToArray();
        }

        private static readonly ILog log = LogManager.GetLogger("Command");
    }
}
