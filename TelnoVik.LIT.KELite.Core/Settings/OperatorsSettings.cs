// TelnoVik.LIT.KELite.Core.Settings: the operators who work in the program on one database, and whether the lists show only
// the documents of the current one; kept in Operators.settings.xml of the program's settings folder.
using System;
using System.Collections.Generic;
using System.IO;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;

namespace TelnoVik.LIT.KELite.Core.Settings
{
    public interface IOperatorsSettings
    {
        string CurrentOperator { get; set; }
        List<string> Operators { get; set; }
        bool ShowDCsOnlyFromCurrentOperator { get; set; }
    }

    public class OperatorsSettings : IOperatorsSettings, ICloneable
    {
        public string CurrentOperator { get; set; }
        public List<string> Operators { get; set; } = new List<string>();
        public bool ShowDCsOnlyFromCurrentOperator { get; set; }

        /// <summary>A copy whose operator list is its own.</summary>
        public object Clone() => new OperatorsSettings
            {
                CurrentOperator = CurrentOperator,
                Operators = Operators == null ? null : new List<string>(Operators),
                ShowDCsOnlyFromCurrentOperator = ShowDCsOnlyFromCurrentOperator
            };
    }

    public interface IOperatorsSettingsProvider
    {
        OperatorsSettings Settings { get; }
        void Save();
    }

    public class OperatorsSettingsProvider : SettingsProvider<OperatorsSettings>, IOperatorsSettingsProvider
    {
        public OperatorsSettingsProvider(IApplicationConfigurationLocation configurationLocation)
            : base(Path.Combine(configurationLocation.RootDirectory.GetPath(), "Operators.settings.xml"), false)
        {
        }

        protected override OperatorsSettings GetDefault() => new OperatorsSettings();
    }
}
