/*
 * Static accessors for configurator icon resources, each loaded through ImageAccessorFactory with
 * this class's type and a file name. Most properties pick one size from the accessor, Small,
 * ExtraLarge or Huge; the successful and failed properties return the whole accessor so callers
 * choose the size.
 */
using System.Drawing;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Configurator.Images
{
	internal class ConfiguratorImages
	{
		/// <summary>
		/// Every property is computed on each read, calling Create and the factory again rather
		/// than storing a result.
		/// </summary>
		[NotNull]
		internal static Image SelectActionImage => Create("settings.ico").ExtraLarge;

		[NotNull]
		internal static IImageAccessor SuccessfulImageAccessor => Create("OK.ico");

		[NotNull]
		internal static IImageAccessor FailedImageAccessor => Create("error.ico");

		[NotNull]
		internal static Image AccountImage => Create("key.ico").ExtraLarge;

		[NotNull]
		internal static Image ContractImage => Create("right.ico").ExtraLarge;

		[NotNull]
		internal static Image PFRIncorrectRegDataImage => Create("pfr_incorrect_regdata.ico").Small;

		[NotNull]
		internal static Image PFRCertExpiredImage => Create("pfr_cert_expired.ico").Small;

		[NotNull]
		internal static Image PFROrgNotRegisteredImage => Create("pfr_org_notregistered.ico").Small;

		[NotNull]
		internal static Image PFROtherReasonImage => Create("pfr_other_reason.ico").Small;

		[NotNull]
		internal static Image WarningImage => Create("warning.ico").Small;

		[NotNull]
		internal static Image EditImage => Create("edit.ico").Small;

		[NotNull]
		internal static Image AddImage => Create("add.ico").Small;

		[NotNull]
		internal static Image SearchImage => Create("search.ico").Small;

		[NotNull]
		internal static Image UpdateImage => Create("update.ico").Small;

		[NotNull]
		internal static Image SearchEmptyResult => Create("search_empty_result.ico").Huge;

		/// <summary>
		/// All lookups share the ConfiguratorImages type as their first argument.
		/// </summary>
		[NotNull]
		private static IImageAccessor Create([NotNull] string imageName)
		{
			return ImageAccessorFactory.Get(typeof(ConfiguratorImages), imageName);
		}
	}
}
