/*
 * Wraps a connection check as a command. The constructor builds a checker for a fixed HTTPS
 * address on port 443 using the supplied settings. Execute runs that checker.
 */
using System;

using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings.Check;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings
{
    internal class CheckConnectionCommand : Command
    {
        public CheckConnectionCommand(IConnectionSetting settings)
            : base("Проверка подключения")
        {
            var uri = new UriBuilder("extern.example")
                {
                    Port = 443,
                    Scheme = Uri.UriSchemeHttps
                }.Uri;

            checker = new ConnectionChecker(uri, settings);
        }

        public override void Execute()
        {
            var result = checker.Run();
            // Any status other than OK fails the command, and callers see that failure only as an
            // exception carrying the checker's details.
            if (result.Status != ConnectionStatus.OK)
            {
                throw new Exception(result.Details);
            }
        }

        private readonly ConnectionChecker checker;
    }
}
