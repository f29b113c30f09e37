using System.Collections.Generic;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    /// <summary>
    /// The paths of the payment data of the forms that return payment properties, by form version
    /// (gfv). A form missing here collects no payment order.
    /// </summary>
    public static class PaymentOrderPathsByGfv
    {
        /// <summary>
        /// The VAT declaration (5.07, 5.08): each СумУплНП is one payment, its КБК, ОКТМО and the
        /// sum payable (СумПУ_173.1) in attributes.
        /// </summary>
        private static readonly Paths ndsDeclaration = new Paths(new[]
            {
                new PaymentOrderPaths
                    {
                        GeneralMultipleElement = "/Файл/Документ/НДС/СумУплНП",
                        Kbk = PathOrValue.CreatePath("@КБК"),
                        Oktmo = PathOrValue.CreatePath("@ОКТМО"),
                        Amount = PathOrValue.CreatePath("@СумПУ_173.1")
                    }
            });

        private static readonly Dictionary<int, Paths> pathsByGfv = new Dictionary<int, Paths>
            {
                {115101, ndsDeclaration},
                {115102, ndsDeclaration}
            };

        public static Paths FindByGfv(int gfv)
        {
            return pathsByGfv.TryGetValue(gfv, out var paths) ? paths : null;
        }
    }
}
