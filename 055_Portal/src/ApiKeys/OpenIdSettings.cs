/*
 * Holds OpenID client configuration in two shapes. CreateClientRequest carries the full
 * OpenIdSettings. OpenIdSettingsPatch mirrors it field for field, but ApiMode and the four bool
 * flags become nullable, so every patch field can be null. The reference and TimeSpan? fields have
 * the same type in both classes.
 */
using System;

namespace Portal.ApiKeys
{
    public class OpenIdSettings
    {
        public string Name { get; set; }
        public string Uri { get; set; }
        public ApiMode ApiMode { get; set; }
        public string[] ClientModes { get; set; }
        public string LoginParams { get; set; }
        public string[] RedirectUris { get; set; }
        public string[] LogoutRedirectUris { get; set; }
        public bool ReuseRefreshToken { get; set; }
        public bool UseStrictAuthentication { get; set; }
        public bool UseJwtAccessToken { get; set; }
        public bool ShowUserConsent { get; set; }
        /// <summary>
        /// Both token lifetimes are nullable here too, so the full settings can also leave them
        /// unset.
        /// </summary>
        public TimeSpan? RefreshTokenSlidingLifeTime { get; set; }
        public TimeSpan? IdTokenLifeTime { get; set; }
    }

    /// <summary>
    /// In a new instance every field is null: strings and arrays by default, and value types
    /// because they are declared nullable.
    /// </summary>
    public class OpenIdSettingsPatch
    {
        public string Name { get; set; }
        public string Uri { get; set; }
        /// <summary>
        /// Nullable here, while OpenIdSettings.ApiMode is not. The same holds for
        /// ReuseRefreshToken, UseStrictAuthentication, UseJwtAccessToken and ShowUserConsent below.
        /// </summary>
        public ApiMode? ApiMode { get; set; }
        public string[] ClientModes { get; set; }
        public string LoginParams { get; set; }
        public string[] RedirectUris { get; set; }
        public string[] LogoutRedirectUris { get; set; }
        public bool? ReuseRefreshToken { get; set; }
        public bool? UseStrictAuthentication { get; set; }
        public bool? UseJwtAccessToken { get; set; }
        public bool? ShowUserConsent { get; set; }
        public TimeSpan? RefreshTokenSlidingLifeTime { get; set; }
        public TimeSpan? IdTokenLifeTime { get; set; }
    }
}
