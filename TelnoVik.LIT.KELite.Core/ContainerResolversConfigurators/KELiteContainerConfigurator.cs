// TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators: what the container can't find out by itself: the settings the
// program reads (one instance each, the ones the program's code reads directly too), the folders, the database's
// session factory, the log and the forms classification (the shipped one). Everything else is built from its constructor.
using System;
using log4net;
using Kontur.FormsClassification.Core;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core.Service.Formats;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators
{
    public static class KELiteContainerConfigurator
    {
        public static Container Create(KELiteCoreSettingsProvider settingsProvider, IApplicationConfigurationLocation configurationLocation,
                                       IApplicationDataLocation dataLocation, IApplicationLogsLocation logsLocation)
        {
            if (settingsProvider == null) throw new ArgumentNullException(nameof(settingsProvider));
            var container = new Container();
            container.RegisterInstance(settingsProvider);
            container.RegisterInstance<IKELiteCoreSettingsProvider>(settingsProvider);
            container.Register<IKELiteCoreSettings>(c => settingsProvider.Settings);
            container.RegisterInstance<IOperatorsSettingsProvider>(new OperatorsSettingsProvider(configurationLocation));
            container.RegisterInstance(configurationLocation);
            container.RegisterInstance(dataLocation);
            container.RegisterInstance(logsLocation);
            container.Register<ISessionFactoryProvider>(c => new DbSettingSessionFactoryProvider(() => settingsProvider.Settings.MsSqlDbSetting));
            container.Register(c => LogManager.GetLogger("Core"));
            container.Register<IClassificationProvider, ShippedClassificationProvider>();
            return container;
        }
    }
}
