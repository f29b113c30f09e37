/*
 * Turns an unreceived document's failure record into an on-screen error view with a title,
 * explanatory text, clickable links and a reload button. Create classifies the recorded exception
 * as a decryption problem, a communication problem or anything else by checking the exception's
 * short type name and then looking for full type names inside its exception data text. Decryption
 * failures go on to check whether a certificate with one of the recipient serial numbers is
 * installed and whether it has a private key. Each branch funnels through GetUnreceivedViewInfo,
 * which appends the shared support line, links and reload button. Create then copies the raw
 * exception message and data onto the view.
 */
namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography.X509Certificates;
    using System.Web.Services.Protocols;
    using TelnoVik.LIT.Cryptography;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Service;
    using TelnoVik.LIT.KELite.Core.Service.Manager;
    using TelnoVik.LIT.KELite.Core.Service.Transport;
    using TelnoVik.LIT.KELite.Core.Tool;
    using TelnoVik.LIT.KELite.Tools;
    using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
    using TelnoVik.LIT.KELite.Tools.Certificate.Tools;
    using TelnoVik.LIT.KELite.Tools.Extensions;
    using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
    using TelnoVik.LIT.ReportsSender.Images;

    public class UnreceivedDocumentViewInfoFactory : IUnreceivedDocumentViewInfoFactory
    {
        /// <summary>
        /// Every Exception subclass in the executing assembly, computed once. Static initializers
        /// run in textual order, so this field must stay above the two arrays below, which read it
        /// while they are being built.
        /// </summary>
        private static readonly Type[] ExceptionTypes = typeof(Exception).GetSubclassesForAssembly(Assembly.GetExecutingAssembly());

        /// <summary>
        /// The two decryption exception types and their subclasses found in ExceptionTypes,
        /// deduplicated. Both base types share the short name DecryptionException, which matters
        /// for the name match below.
        /// </summary>
        internal static readonly Type[] CryptographyExceptionTypes =
            FindInheritedTypes(new[] { typeof(TelnoVik.LIT.KELite.Core.Service.Transport.DecryptionException), typeof(TelnoVik.LIT.Cryptography.DecryptionException) }, ExceptionTypes);

        /// <summary>
        /// SOAP and KE web service exception types and their subclasses, used to recognise server
        /// or transport failures.
        /// </summary>
        internal static readonly Type[] CommunicationExceptionTypes =
            FindInheritedTypes(new[] { typeof(SoapException), typeof(KEWebServiceException) }, ExceptionTypes);

        private readonly IViewLinkDataGenerator linkDataGenerator;
        private readonly IX509CertificateRetriever certificateRetriever;
        private readonly IDCOrganizationInfoFinder organizationInfoFinder;

        /// <summary>
        /// Default wiring with concrete collaborators; the second constructor lets these be
        /// replaced.
        /// </summary>
        public UnreceivedDocumentViewInfoFactory()
            : this(new ViewLinkDataGenerator(), new X509CertificateRetriever(), new DCOrganizationInfoFinder())
        {
        }

        public UnreceivedDocumentViewInfoFactory(
            IViewLinkDataGenerator linkDataGenerator,
            IX509CertificateRetriever certificateRetriever,
            IDCOrganizationInfoFinder organizationInfoFinder)
        {
            this.linkDataGenerator = linkDataGenerator;
            this.certificateRetriever = certificateRetriever;
            this.organizationInfoFinder = organizationInfoFinder;
        }

        /// <summary>
        /// The cryptography test runs first, so a record that matches both groups is treated as a
        /// decryption failure.
        /// </summary>
        public IAlternativeViewInfo Create(UnreceivedDocument unreceivedDocument)
        {
            var exceptionInfo = unreceivedDocument.BadTransactionInfo;

            IAlternativeViewInfo viewInfo = null;
            if (this.MatchExceptionType(exceptionInfo, CryptographyExceptionTypes))
            {
                // Recipient values are later passed as serial numbers to the certificate store
                // lookup.
                var recipients =
                    exceptionInfo.FindParameterValues(ExceptionParamSerializationInfos.Recipients.ParamName);
                viewInfo = this.FindDocumentViewInfo_ForDecryptionError(
                    recipients, exceptionInfo.PackageDateTime, unreceivedDocument.DC);
            }
            else if (this.MatchExceptionType(exceptionInfo, CommunicationExceptionTypes))
            {
                viewInfo = this.GetServerErrorInfo();
            }

            // Each helper returns a new view, so viewInfo is still null only when neither
            // exception group matched.
            if (viewInfo == null)
            {
                viewInfo = this.GetCommonErrorInfo();
            }

            // The message and data are applied after branching, so every kind of view carries
            // them.
            viewInfo.ErrorData.Message = exceptionInfo.ExceptionMessage;
            viewInfo.ErrorData.ExceptionData = exceptionInfo.ExceptionData;

            return viewInfo;
        }

        /// <summary>
        /// A match on either the short type name or a full name in the exception data is enough;
        /// the name test is tried first.
        /// </summary>
        private bool MatchExceptionType(IBadTransactionInfo badTransactionInfo, [NotNull] Type[] exceptionTypes)
        {
            return this.MatchExceptionTypeByName(badTransactionInfo, exceptionTypes) ||
                   this.MatchExceptionTypeInStacktrace(badTransactionInfo, exceptionTypes);
        }

        /// <summary>
        /// This compares only short names, so any type named DecryptionException matches either of
        /// the two bases. Distinct collapses such duplicate names to one entry.
        /// </summary>
        private bool MatchExceptionTypeByName(IBadTransactionInfo badTransactionInfo, [NotNull] Type[] exceptionTypes)
        {
            if (badTransactionInfo == null || string.IsNullOrEmpty(badTransactionInfo.ExceptionType))
            {
                return false;
            }

            var names = exceptionTypes.Select(type => type.Name).Distinct().ToList();
            return names.Contains(badTransactionInfo.ExceptionType);
        }

        /// <summary>
        /// This is a plain substring search of the full type names in ExceptionData, so it also
        /// matches when the type appears only somewhere in a stack trace, for example as an inner
        /// exception.
        /// </summary>
        private bool MatchExceptionTypeInStacktrace(
            IBadTransactionInfo badTransactionInfo, [NotNull] Type[] exceptionTypes)
        {
            if (badTransactionInfo == null || string.IsNullOrEmpty(badTransactionInfo.ExceptionData))
            {
                return false;
            }

            var fullNames = exceptionTypes.Select(type => type.FullName).Distinct().ToList();
            return fullNames.Any(exceptionTypeFullName => badTransactionInfo.ExceptionData.Contains(exceptionTypeFullName));
        }

        /// <summary>
        /// The checks run in this order: an empty recipient list gives the generic decryption view;
        /// no matching installed certificate gives the install-certificate view; a certificate
        /// without a private key gives the missing-key view. A certificate that has its key gives
        /// the generic decryption view again.
        /// </summary>
        private IAlternativeViewInfo FindDocumentViewInfo_ForDecryptionError(
            IList<string> recipients, DateTime packageDateTime, IDC dc)
        {
            if (recipients.Count == 0)
            {
                return this.GetBadCertificateInfo();
            }

            var cert = this.certificateRetriever.FindCertificateInStoreBySerialNumber(recipients.ToArray());

            if (cert == null)
            {
                return this.GetCertificateNotFoundInfo(packageDateTime, dc);
            }

            return cert.HasPrivateKey
                       ? this.GetCertificateExistInfo()
                       : this.GetCertificatePrivatekeyAbsentInfo(cert);
        }

        /// <summary>
        /// This gives the same title and text as GetCertificateExistInfo.
        /// </summary>
        private IAlternativeViewInfo GetBadCertificateInfo()
        {
            return this.GetUnreceivedViewInfo(
                title: "Не удалось расшифровать документ",
                specificText: "Повторите загрузку документа.");
        }

        /// <summary>
        /// The text asks the user to install certificates for the organization, or, when no
        /// organization info is available, the certificate that was valid on the package date.
        /// </summary>
        private IAlternativeViewInfo GetCertificateNotFoundInfo(DateTime packageDateTime, IDC dc)
        {
            var oiInfo = this.organizationInfoFinder.GetOrganizationIdInfo(dc);
            // In string.Format, each doubled brace yields one brace, so the quadrupled braces
            // produce the same double-brace link placeholder as the other branch. The fallback
            // formats the package date as day.month.four-digit year with the Russian culture.
            var specificText = oiInfo != null && !string.IsNullOrEmpty(oiInfo.ToString())
                                ? string.Format(
                                    "{{{{Установите сертификаты}}}} {0} и повторите загрузку документа.", oiInfo)
                                : "{{Установите сертификат}}, действовавший на " +
                                  packageDateTime.ToString("dd.MM.yyyy", RussianEncodings.CultureInfo) +
                                  " и повторите загрузку документа.";

            // Links for both spellings are added, because which placeholder appears in
            // specificText depends on the branch above.
            var links = new[]
                            {
                                this.linkDataGenerator.CreateUrlLinkData("Установите сертификат", HelpTopics.WWW_InstallCertificateToRegistry),
                                this.linkDataGenerator.CreateUrlLinkData("Установите сертификаты", HelpTopics.WWW_InstallCertificateToRegistry)
                            };

            var result = this.GetUnreceivedViewInfo("Не найден сертификат", specificText, links);
            result.ErrorData.HelpLink = HelpTopics.WWW_InstallCertificateToRegistry;
            return result;
        }

        /// <summary>
        /// The text lists the certificate's common name, organization, INN/KPP and expiry date so
        /// the user can find the personal certificate to install with its key.
        /// </summary>
        private IAlternativeViewInfo GetCertificatePrivatekeyAbsentInfo(X509Certificate x509Certificate)
        {
            var certificateHelper = new CertificateHelper();

            // The raw certificate bytes are rewrapped as the library Certificate type that
            // CertificateHelper reads.
            var cert = new Certificate(x509Certificate.GetRawCertData());

            var name = certificateHelper.FindCommonName(cert);
            var orgName = certificateHelper.FindOrgName(cert);
            var orgINN = certificateHelper.FindInnKpp(cert);
            // The expiration string is formatted with the current culture, so it is parsed with
            // the same culture.
            var expirationDate = DateTime.Parse(x509Certificate.GetExpirationDateString(), System.Globalization.CultureInfo.CurrentCulture);

            // The null-conditional leaves the INN/KPP part empty when FindInnKpp returns null. The
            // expiry date is written as day, full month name and year with the Russian culture.
            var specificText = "1.  {{Установите сертификат:}}" +
                "\r\n     " + name +
                "\r\n     " + orgName + ", " + orgINN?.ToShortString() +
                "\r\n     действителен до " + expirationDate.ToString("d MMMM yyyy 'г.'", RussianEncodings.CultureInfo) +
                "\r\n\r\n2.   Повторите загрузку документа." +
                "\r\n";

            var links = new[]
                            {
                                this.linkDataGenerator.CreateUrlLinkData("Установите сертификат:", HelpTopics.WWW_InstallPersonalCertificate),
                            };

            var result = this.GetUnreceivedViewInfo("Не найден ключ", specificText, links);
            result.ErrorData.HelpLink = HelpTopics.WWW_InstallPersonalCertificate;
            return result;
        }

        private IAlternativeViewInfo GetCertificateExistInfo()
        {
            return this.GetUnreceivedViewInfo(
                title: "Не удалось расшифровать документ",
                specificText: "Повторите загрузку документа.");
        }

        /// <summary>
        /// This gives the same title and text as GetCommonErrorInfo.
        /// </summary>
        private IAlternativeViewInfo GetServerErrorInfo()
        {
            return this.GetUnreceivedViewInfo(
                title: "Не удалось загрузить документ",
                specificText: "Повторите загрузку документа.");
        }

        private IAlternativeViewInfo GetCommonErrorInfo()
        {
            return this.GetUnreceivedViewInfo(
                title: "Не удалось загрузить документ",
                specificText: "Повторите загрузку документа.");
        }

        /// <summary>
        /// Builds every view in this class. The shared support sentence is appended to specificText
        /// with two placeholders. The caller's links are added first, then a help link and an
        /// error-report link for those placeholders, and finally the reload button.
        /// </summary>
        private IAlternativeViewInfo GetUnreceivedViewInfo(
            string title,
            string specificText,
            IEnumerable<ViewLinkData> specificLinks = null)
        {
            var viewInfo = new AlternativeViewInfo(title, specificText + "\nЕсли ошибка повторится, обратитесь в {{техподдержку}} с подробным {{описанием ошибки}}.");

            if (specificLinks != null)
            {
                foreach (var specificLink in specificLinks)
                {
                    viewInfo.AddLink(specificLink);
                }
            }

            viewInfo.AddLink(this.linkDataGenerator.CreateHelpLinkData("техподдержку", HelpTopics.ErrorInformation));
            viewInfo.AddLink(this.linkDataGenerator.CreateUnreceivedDocumentErrorLinkData("описанием ошибки"));
            viewInfo.AddButton(ViewButtonFactory.CreateReloadUnreceivedButtonData());
            return viewInfo;
        }

        /// <summary>
        /// Collects the subclasses of each base type from sourceTypes and removes duplicates, since
        /// one type can inherit from more than one listed base.
        /// </summary>
        private static Type[] FindInheritedTypes(Type[] baseTypes, Type[] sourceTypes)
        {
            var result = new List<Type>();
            foreach (var baseType in baseTypes)
            {
                result.AddRange(baseType.FindInheritedTypes(sourceTypes));
            }

            return result.Distinct().ToArray();
        }
    }
}
