/*
 * Holds one shared instance of each application type and hands them out by enum value. The static
 * constructor first sets up assembly resolution, log4net and a container registration, then builds
 * every application except ReportsSenderApplication. That one is resolved from the container on
 * its first request and cached, so it is built only if it is actually asked for.
 */
using System;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.Assemblies.Resolving;
using TelnoVik.LIT.KELite.Tools.Log4Net;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;
using TelnoVik.LIT.ReportsSender.Applications.Detectors;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public static class StandartApplicationFactory
    {
        /// <summary>
        /// Set in the static constructor; ReportsSenderApplication stays null until
        /// CreateApplication is first called with ReportsSender.
        /// </summary>
        public static ConfiguratorApplication ConfiguratorApplication { get; private set; }
        public static CreateAccountApplication CreateAccountApplication { get; private set; }
        public static DbSettingsApplication DbSettingsApplication { get; private set; }
        public static FixDbApplication FixDbApplication { get; private set; }
        public static FssCertificateAssignerApplication FssCertificateAssignerApplication { get; private set; }
        public static UpdateApplication UpdateApplication { get; private set; }
        public static ReportsSenderApplication ReportsSenderApplication { get; private set; }

        static StandartApplicationFactory()
        {
            // Runs first, before any container lookups or application construction.
            AssemblyResolver.Initialize();
            // The initializer instance is not kept; only its construction takes effect.
            new Log4netInitializer(typeof(KELiteCore).Assembly);
            // The notices' designer constructor has a metrics sender of its own that sends nothing; the program sends.
            KEContainer.Instance.Register<INotificationUserControlMetricsSender, NotificationUserControlMetricsSender>();
            // One runner instance is shared by the configurator and account-creation applications.
            var configuratorRunner = KEContainer.Instance.Get<IConfiguratorRunner>();
            ConfiguratorApplication = new ConfiguratorApplication(configuratorRunner);
            CreateAccountApplication = new CreateAccountApplication(configuratorRunner);
            DbSettingsApplication = new DbSettingsApplication();
            FixDbApplication = new FixDbApplication();
            FssCertificateAssignerApplication = new FssCertificateAssignerApplication();
            UpdateApplication = new UpdateApplication();
        }

        public static IApplication CreateApplication(ApplicationName applicationName)
        {
            // The timing wraps only the lookup, so the ReportsSender branch includes the container
            // resolution on its first call.
            using(Performance.Logger("Application launch").Measure())
            {
                switch(applicationName)
                {
                case ApplicationName.Configurator:
                    return ConfiguratorApplication;
                case ApplicationName.CreateAccount:
                    return CreateAccountApplication;
                case ApplicationName.DBSettings:
                    return DbSettingsApplication;
                case ApplicationName.FixDB:
                    return FixDbApplication;
                case ApplicationName.FssCertificateAssigner:
                    return FssCertificateAssignerApplication;
                case ApplicationName.Update:
                    return UpdateApplication;
                case ApplicationName.ReportsSender:
                    // Later calls reuse the cached instance instead of resolving again.
                    ReportsSenderApplication = ReportsSenderApplication ?? KEContainer.Instance.Get<ReportsSenderApplication>();
                    return ReportsSenderApplication;
                default:
                    // Reached for any enum value that no case above handles.
                    throw new ArgumentException(string.Format("Неизвестное имя приложения: '{0}'", applicationName));
                }
            }
        }
    }
}
