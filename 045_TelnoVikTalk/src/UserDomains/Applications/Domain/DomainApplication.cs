/*
 * Models an API application owned by a domain, with scopes, a fixed key and a renewable token that
 * expires. Create is the only shown way to build a populated instance: it generates Token and Key
 * and stamps Created and TokenCreationDateTime with the same UTC moment. RecreateToken,
 * RefreshToken, Modify and Remove then change that state in place and record who acted. IsExpired,
 * IsScopeAllowed and IsRequiredUpdateLastActivityDate check against the current UTC clock.
 */
using System;
using System.Collections.Generic;

using Backyard.Data;

namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain
{
    public class DomainApplication : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Leaves every property at its default, including a null Scopes, which IsScopeAllowed
        /// needs to be set.
        /// </summary>
        internal DomainApplication()
        {
        }

        private DomainApplication(
            string domainId, string name, string description,
            DateTime expiredAt, Dictionary<ScopeType, ScopeRestrictionType> scopes,
            TargetApiType targetApiType, InternalApiName? internalApiName,
            string createBy)
        {
            Name = name;
            Description = description;
            Scopes = scopes;
            Token = IdGenerator.Generate(TokenLength);
            Key = IdGenerator.Generate(KeyLength);
            Created = DateTime.UtcNow;
            ExpiredAt = expiredAt;
            TokenCreationDateTime = Created;
            DomainId = domainId;
            CreateBy = createBy;
            TargetApiType = targetApiType;
            InternalApiName = internalApiName;
        }

        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public Dictionary<ScopeType, ScopeRestrictionType> Scopes { get; internal set; }
        /// <summary>
        /// Set only in the private constructor, so the key never changes after creation, unlike
        /// Token.
        /// </summary>
        public string Key { get; private set; }
        public string Token { get; internal set; }
        public DateTime ExpiredAt { get; internal set; }
        public DateTime TokenCreationDateTime { get; internal set; }
        public string RefreshedTokenBy { get; internal set; }
        public DateTime? LastActivityDate { get; set; }
        public InternalApiName? InternalApiName { get; set; }
        public TargetApiType TargetApiType { get; set; }

        public bool IsExpired()
        {
            return ExpiredAt <= DateTime.UtcNow;
        }

        public string DomainId { get; private set; }
        public bool IsRemoved { get; private set; }
        public DateTime Created { get; private set; }
        public string CreateBy { get; private set; }
        public DateTime? Modified { get; internal set; }
        public string ModifyBy { get; internal set; }
        public string Id { get; private set; }

        public static DomainApplication Create(
            string domainId, string name, string description,
            DateTime tokenExpiredAt, Dictionary<ScopeType, ScopeRestrictionType> scopes,
            TargetApiType tokenType, InternalApiName? internalApiName,
            string createBy)
        {
            return new DomainApplication(domainId, name, description, tokenExpiredAt, scopes, tokenType, internalApiName, createBy);
        }

        /// <summary>
        /// Replaces the token value, so the old token no longer matches; Key and Scopes are left as
        /// they are.
        /// </summary>
        public void RecreateToken(DateTime tokenExpiredAt, string refreshTokenBy)
        {
            Token = IdGenerator.Generate(TokenLength);
            RefreshedTokenBy = refreshTokenBy;
            ExpiredAt = tokenExpiredAt;
            TokenCreationDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// True only when the scope is present and every bit of its stored restriction is also set
        /// in restrictionType. For example, stored Read with requested Read|Contains passes, and
        /// stored ReadWrite with requested Read fails.
        /// </summary>
        public bool IsScopeAllowed(ScopeType scopeType, ScopeRestrictionType restrictionType)
        {
            if (!Scopes.TryGetValue(scopeType, out var scopeRestrictionType))
                return false;

            return restrictionType.HasFlag(scopeRestrictionType);
        }

        /// <summary>
        /// Keeps the current Token and only moves its expiry and creation time forward.
        /// </summary>
        public void RefreshToken(DateTime tokenExpiredAt, string refreshTokenBy)
        {
            TokenCreationDateTime = DateTime.UtcNow;
            RefreshedTokenBy = refreshTokenBy;
            ExpiredAt = tokenExpiredAt;
        }

        public void Modify(
            string name, string description, Dictionary<ScopeType, ScopeRestrictionType> scopes,
            string modifyBy,
            DateTime expiredAt,
            TargetApiType targetApiType,
            InternalApiName? internalApiName)
        {
            Name = name;
            Description = description;
            Scopes = scopes;
            ModifyBy = modifyBy;
            Modified = DateTime.UtcNow;
            ExpiredAt = expiredAt;
            TargetApiType = targetApiType;
            InternalApiName = internalApiName;
        }

        /// <summary>
        /// Soft delete: the record stays and only IsRemoved is set, which no shown member clears
        /// again.
        /// </summary>
        public void Remove(string removeBy)
        {
            IsRemoved = true;
            Modified = DateTime.UtcNow;
            ModifyBy = removeBy;
        }

        /// <summary>
        /// True when there is no activity yet, when it is at least an hour old, or when its hour
        /// differs from the current one. Last 10:59 with now 11:01 gives true; last 11:05 with now
        /// 11:50 gives false.
        /// </summary>
        public bool IsRequiredUpdateLastActivityDate()
        {
            var hourStart = DateTime.UtcNow.Subtract(ActivityUpdateTimeSpan);

            return LastActivityDate == null || LastActivityDate <= hourStart || LastActivityDate.Value.Hour != DateTime.UtcNow.Hour;
        }

        private const int TokenLength = 32;
        private const int KeyLength = 7;
        private static readonly TimeSpan ActivityUpdateTimeSpan = TimeSpan.FromHours(1);
    }
}
