/*
 * Chooses which application to run from the command-line switches. If no switch is recognised,
 * including when the array is empty, it falls back to ReportsSender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Applications.Detectors
{
    public static class ApplicationNameDetector
    {
        public static ApplicationName DetectFor([NotNull] string[] args)
        {
            if(args == null)
            {
                throw new ArgumentNullException("args");
            }
            // The checks run in this order and the first match wins, so the arguments {"/update",
            // "/configurator"} yield Configurator.
            if(Match(args, "/Configurator"))
                return ApplicationName.Configurator;
            if(Match(args, "/CreateAccount"))
                return ApplicationName.CreateAccount;
            if(Match(args, "/DbSettings"))
                return ApplicationName.DBSettings;
            if(Match(args, "/fixdb"))
                return ApplicationName.FixDB;
            if(Match(args, "/assignFssCerts"))
                return ApplicationName.FssCertificateAssigner;
            if (Match(args, "/Update"))
                return ApplicationName.Update;
            return ApplicationName.ReportsSender;
        }

        /// <summary>
        /// An argument must equal the switch as a whole, ignoring case: "/FIXDB" matches, but
        /// "/fixdb=1" does not.
        /// </summary>
        private static bool Match(IEnumerable<string> args, string applicationCommandLineParameter)
        {
            return args.Any(x => string.Equals(x, applicationCommandLineParameter, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
