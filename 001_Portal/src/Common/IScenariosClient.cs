/*
 * Declares two calls, each returning a plain OperationResult and taking an optional nullable
 * timeout: registering a login certificate for a user id, and appending to a user field.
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
    public interface IScenariosClient
    {
        Task<OperationResult> RegisterLoginCertAsync(X509Certificate2 cert, Guid userId, TimeSpan? timeout = null);
        Task<OperationResult> AppendToUserFieldAsync(AppendToUserFieldRequest request, TimeSpan? timeout = null);
    }
}
