/*
 * Text filter on the service id of an ION request document: the combo box shows full service
 * names, and GetAliases ties each name to the code stored in that field.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Ion
{
    public class FnsIonDocumentTypeTextFilter : TextFilter
    {
        public FnsIonDocumentTypeTextFilter(ComboBox comboBox)
            : base(comboBox, GetAliases(), "любая", LikeCase.Normal, LikeMode.Normal,
                   FnsIonRequestDocument.ServiceIdField)
        {
        }


        private static IDictionary<string, string[]> GetAliases()
        {
            // Each name maps to a one-element array; choosing "Выписка операций по расчету с
            // бюджетом", for example, filters on the code "2". Assigning by indexer means a
            // repeated name would replace the earlier entry, so a new service needs its own name
            // and code here.
            Dictionary<string, string[]> aliases = new Dictionary<string, string[]>();
            aliases["Справка о состоянии расчетов по налогам, сборам и взносам"] = new[] { "1" };
            aliases["Выписка операций по расчету с бюджетом"] = new[] { "2" };
            aliases["Перечень бухгалтерской и налоговой отчетности"] = new[] { "3" };
            aliases["Акт сверки расчетов по налогам, сборам и взносам"] = new[] { "4" };
            aliases["Справка об исполнении обязанностей по уплате налогов, сборов, страховых взносов, пеней и налоговых санкций"] = new[] { "5" };
            aliases["Справка принадлежности сумм, перечисленных в качестве ЕНС НП"] = new[] { "6" };
            aliases["Справка о наличии положительного, отрицательного или нулевого сальдо ЕНС НП"] = new[] { "7" };

            return aliases;
        }
    }
}
