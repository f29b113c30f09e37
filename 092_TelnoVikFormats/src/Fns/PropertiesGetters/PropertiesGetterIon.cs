using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    /// <summary>
    /// Getter for an information-service request (ION): the FNS header of F5 plus the sender inside
    /// the request and the requested service, which IonDocument reads from the additional
    /// properties.
    /// </summary>
    public class PropertiesGetterIon : PropertiesGetterF5
    {
        public PropertiesGetterIon(IClassificationProvider classificationProvider, Stream content, int gfv,
                                   AbstractReportingPeriodReader pr)
            : base(classificationProvider, content, gfv, pr)
        {
        }

        protected override HashSet<PropEntry> GetAdditionalProperties()
        {
            var entries = base.GetAdditionalProperties();
            // An organisation's name wins over a person's full name.
            entries.AddIfSignificant(new PropEntry("SenderName", reader.Read("СвОтпр/СвОтпрЮЛ@НаимОрг") ?? GetFio("СвОтпрФЛ/ФИО")));
            entries.AddIfSignificant(new PropEntry("SenderInnInside", reader.Read("СвОтпр/СвОтпрЮЛ@ИННЮЛ") ?? reader.Read("СвОтпрФЛ@ИННФЛ")));
            entries.AddIfSignificant(new PropEntry("SenderKppInside", reader.Read("СвОтпр/СвОтпрЮЛ@КПП")));
            entries.AddIfSignificant(new PropEntry("ServiceId", reader.Read("ЗапрИнфУсл@КодЗапр")));
            return entries;
        }
    }
}
