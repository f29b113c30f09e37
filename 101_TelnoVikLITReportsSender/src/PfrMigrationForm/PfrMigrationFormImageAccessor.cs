/*
 * Loads the form's main picture from an embedded resource scoped to this type's namespace,
 * creating a new Bitmap on every read.
 */
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    public class PfrMigrationFormImageAccessor
    {
        public static Image MainImage => Create("main.image.png");

        private static Image Create([NotNull] string imageName)
        {
            var type = typeof(PfrMigrationFormImageAccessor);
            return new Bitmap(type.Assembly.GetManifestResourceStream(type, imageName));
        }
    }
}
