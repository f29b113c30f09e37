/*
 * Multi-step scenarios built on the requisites and certificates clients. Registering a login
 * certificate first registers it with the certificates service and, only on success, appends its
 * thumbprint to the user's "base/certificates-login" field. The append reads the user, builds the
 * new value and patches against the version just read. It repeats on a version conflict until the
 * time budget runs out.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Kontur.Rest.Filter;
using Portal.Certificates;
using Portal.Requisites;
using Vostok.Commons.Time;

namespace Portal.Common
{
    
    public class ScenariosClient : IScenariosClient
    {
        private readonly ClientSettings settings;
        private readonly IRequisitesClient requisitesClient;
        private readonly ICertificatesClient certificatesClient;
        public ScenariosClient(ClientSettings settings, IRequisitesClient requisitesClient, ICertificatesClient certificatesClient)
        {
            this.settings = settings;
            this.requisitesClient = requisitesClient;
            this.certificatesClient = certificatesClient;
        }

        /// <inheritdoc />
        public async Task<OperationResult> RegisterLoginCertAsync(X509Certificate2 cert, Guid userId, TimeSpan? timeout = null)
        {
            var result = await certificatesClient.RegisterAsync(cert, timeout).ConfigureAwait(false);
            if (result.IsSuccessful())
               return await AppendToUserFieldAsync(
                    new AppendToUserFieldRequest(userId, "base/certificates-login", cert.Thumbprint), timeout).ConfigureAwait(false);

            // A failed registration is returned as is and leaves the user field untouched; a
            // successful registration stays in place even when the append fails.
            return result;
        }

        public async Task<OperationResult> AppendToUserFieldAsync(AppendToUserFieldRequest request, TimeSpan? timeout = null)
        {
            // Without an explicit timeout the budget is twice DefaultTimeout. It bounds the whole
            // retry loop and is checked only before each pass.
            var budget = TimeBudget.StartNew(timeout ?? settings.DefaultTimeout.Multiply(2));
            while (!budget.HasExpired)
            {
                var user = (await requisitesClient.Users.GetAsync(request.UserId, false, false).ConfigureAwait(false)).Response;
                var requisites = user.Requisites;

                // The new value is rebuilt from the current one, so each retry re-reads the user
                // to pick up writes made by others.
                var newValue = NewFieldValue(requisites.GetValueOrNull(request.FieldName), request.Value);

                var version = requisites.GetValueOrNull("auxiliary/version");
                if (version == null)
                    return VersionNotFoundError;
                
                var patchResult = await requisitesClient.Users.PatchAsync(
                    PatchRequest(request.UserId, request.FieldName, newValue, version)).ConfigureAwait(false);
                
                // StatusInvalidVersion means the version changed since the read, so the loop
                // retries with fresh data; any other outcome, success or failure, is returned.
                if (!patchResult.IsSuccessful() &&
                    patchResult.ServiceErrorStatus == ErrorStatus.StatusInvalidVersion)
                {
                    continue;
                }
                
                return patchResult;
            }

            return TimeExpiredError;
        }
        
        /// <summary>
        /// Each access builds a new result, so callers never share its message list.
        /// </summary>
        private static PatchResult TimeExpiredError => 
            PatchResult.CreateServiceError(
                408, 
                ErrorStatus.StatusTimeoutExpired, 
                new List<string> { "Available time has expired." }
            );
        
        private static PatchResult VersionNotFoundError => 
            PatchResult.CreateServiceError(
                453, 
                ErrorStatus.StatusTimeoutExpired, 
                new List<string> { "В реквизитах пользователя отсутствует версия." }
            );

        /// <summary>
        /// Values are joined with ";": old "A" plus "B" gives "A;B", while a null or empty old
        /// value gives just "B".
        /// </summary>
        private static string NewFieldValue(string oldValue, string valueToAppend)
        {
            if (!String.IsNullOrEmpty(oldValue))
            {
                return oldValue + ";" + valueToAppend;
            }

            return valueToAppend;
        }
        
        private static PatchUserRequest PatchRequest(Guid userId, string fieldName, string newValue, string version)
        {
            var requisitesDictionary = new Dictionary<string, string>
            {
                {fieldName, newValue}
            };
            
            var requisites = new PatchContent(new Requisites.Requisites(requisitesDictionary));
            
            // Ties the patch to the version read in this pass; the loop above retries when the
            // service answers with StatusInvalidVersion.
            var requisitesVersionFilter = new ComparisonFilter("auxiliary/version", version);
            return new PatchUserRequest(userId, requisites, requisitesVersionFilter);
        }
    }
}
