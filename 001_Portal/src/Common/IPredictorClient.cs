/*
 * Declares lookups keyed by a certificate: FindUser yields one AbonentAndUserHolder, FindUsers
 * yields a list of UserSearchHeuristicResult, and FindAbon yields a Guid. Each comes as a pair of
 * overloads, one for raw certificate bytes and one for an X509Certificate, which here is an alias
 * of X509Certificate2. FindUsers also has a second pair that takes a service name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate2;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Predictor;
using Vostok.Clusterclient.Core;
using Vostok.Logging.Abstractions;


namespace Portal.Common
{
    public interface IPredictorClient
    {
        Task<OperationResult<AbonentAndUserHolder>> FindUser(byte[] certBytes, TimeSpan? timeout = null);
        Task<OperationResult<AbonentAndUserHolder>> FindUser(X509Certificate cert, TimeSpan? timeout = null);
        Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(byte[] certBytes, TimeSpan? timeout = null);
        Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(X509Certificate cert, TimeSpan? timeout = null);
        Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(byte[] certBytes, string service, TimeSpan? timeout = null);
        Task<OperationResult<IList<UserSearchHeuristicResult>>> FindUsers(X509Certificate cert, string service, TimeSpan? timeout = null);
        Task<OperationResult<Guid>> FindAbon(byte[] certBytes, TimeSpan? timeout = null);
        Task<OperationResult<Guid>> FindAbon(X509Certificate cert, TimeSpan? timeout = null);
    }
}
