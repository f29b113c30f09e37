/*
 * Exposes notification artwork stored as manifest resources beside this class. Each property
 * getter loads its PNG again, so every read returns a new Bitmap owned by the caller, and nothing
 * is cached.
 */
using System.Drawing;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Images
{
    public static class NotificationImageAccessor
    {
        /// <summary>
        /// Each property maps to an embedded file name. Renaming a resource file requires changing
        /// the matching string here.
        /// </summary>
        public static Image KELiteWebEditorV1FeatureMainImage => Create("kelite.web.editor.v1.feature.main.image.png");
        public static Image VariousDCsAddingFeatureMainImage => Create("various.dcs.adding.feature.main.image.png");

        public static Image KEWebMassSendingImage => Create("keweb.mass.sending.feature.png");

        public static Image KEWebMassSendingButton => Create("keweb.mass.sending.button.png");

        public static Image GoToLettersButton => Create("go.to.letters.button.png");

        public static Image GoToLettersButtonGrayed => Create("go.to.letters.button.grayed.png");

        public static Image LettersRemovalMainImage => Create("letters.removal.main.image.png");

        public static Image FssRemovalMainImage => Create("fss.removal.main.image.png");

        public static Image SfrRemovalMainImage => Create("sfr.removal.main.image.png");

        public static Image KEWebMassSendingButtonGrayed => Create("keweb.mass.sending.button.grayed.png");

        public static Image ArchiveAdMainImage => Create("archive.ad.main.image.png");

        public static Image ArchiveAdMainButton => Create("archive.ad.button.png");

        public static Image ArchiveAdMainButtonGrayed => Create("archive.ad.button.grayed.png");

        public static Image GoToLiteClosesLandingButton => Create("go.to.lite.closes.landing.button.png");

        public static Image GoToLiteClosesLandingButtonGrayed => Create("go.to.lite.closes.landing.button.grayed.png");
        
        [NotNull]
        private static Image Create([NotNull] string imageName)
        {
            var type = typeof(NotificationImageAccessor);
            // This overload prefixes the name with the type's namespace, so each PNG must be
            // embedded under this namespace. An unknown name yields a null stream, and the Bitmap
            // constructor then throws.
            return new Bitmap(type.Assembly.GetManifestResourceStream(type, imageName));
        }
    }
}
