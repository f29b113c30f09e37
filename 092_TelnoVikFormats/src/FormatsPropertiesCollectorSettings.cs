/*
 * Provides properties collector settings in which NeedBeforePreload is always true; the
 * constructor does nothing.
 */
using Kontur.Forms.PropertiesCollector;

namespace TelnoVik.Formats
{
    internal class FormatsPropertiesCollectorSettings : IPropertiesCollectorSettings
    {
        public FormatsPropertiesCollectorSettings()
        {
        }

        public bool NeedBeforePreload => true;
    }
}
