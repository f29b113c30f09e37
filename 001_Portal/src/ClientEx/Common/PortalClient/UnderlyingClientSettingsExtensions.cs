/*
 * Turns the portal's own client settings into a Vostok ClusterClientSetup. Only the logging mode
 * is carried over, mapped value by value between the two enums.
 */
using System;
using Vostok.Clusterclient.Core.Misc;
using Portal.Common;
using LoggingMode = Vostok.Clusterclient.Core.Misc.LoggingMode;
namespace Portal.ClientEx.Common.PortalClient
{
	internal static class UnderlyingClientSettingsExtensions
	{
		public static Vostok.Clusterclient.Core.ClusterClientSetup ToClusterClientSetup(this UnderlyingClientSettings underlyingClientSettings)
		{
			// The delegate captures the settings object, so LoggingMode is read when the delegate
			// runs, not when this method returns.
			return new Vostok.Clusterclient.Core.ClusterClientSetup(configuration =>
			{
				configuration.Logging.LoggingMode = ToClusterClientLoggingMode(underlyingClientSettings.LoggingMode);
			});
		}
		private static LoggingMode ToClusterClientLoggingMode(Portal.Common.LoggingMode loggingMode)
		{
			switch (loggingMode)
			{
				case Portal.Common.LoggingMode.Detailed: return LoggingMode.Detailed;
				case Portal.Common.LoggingMode.SingleShortMessage: return LoggingMode.SingleShortMessage;
				case Portal.Common.LoggingMode.SingleVerboseMessage: return LoggingMode.SingleVerboseMessage;
				// A portal LoggingMode without a matching case throws ArgumentOutOfRangeException
				// instead of falling back to a default.
				default: throw new ArgumentOutOfRangeException(nameof(loggingMode), loggingMode, null);
			}
		}
	}
}
