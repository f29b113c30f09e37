/*
 * Violation kinds that appear in access-check errors, each fixing its Type through a read-only
 * property. The password violation carries the given and required strength. The authentication
 * method violation carries the actual and allowed methods. The single-factor violation carries
 * only its type.
 */
using Portal.Auth;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class InsufficientPasswordStrengthViolation : IViolation
    {
        public ViolationType Type => ViolationType.InsufficientPasswordStrength;

        public PasswordStrengthLevel GivenStrength { get; set; }

        public PasswordStrengthLevel RequiredStrength { get; set; }
    }

    public class NotAllowedAuthenticationMethodViolation : IViolation
    {
        public ViolationType Type => ViolationType.NotAllowedAuthenticationMethod;

        public List<CerberusAuthModes> ActualMethods { get; set; }

        public List<CerberusAuthModes> AllowedMethods { get; set; }
    }

    public class SingleFactorAuthenticationViolation : IViolation
    {
        public ViolationType Type => ViolationType.SingleFactorAuthentication;
    }
}
