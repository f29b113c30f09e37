/*
 * Registration by phone. The unconfirmed phone and optional requisites are fixed at construction,
 * and ToJson serializes the object with a new Common.JsonSerializer built with two false flags.
 */
using Portal.Common;
using Newtonsoft.Json;
using Portal.Requisites;

namespace Portal.Auth
{
    public class UserRegisterByPhoneRequest
    {
        public UserRegisterByPhoneRequest(string unconfirmedPhone, Requisites.Requisites requisites = null)
        {
            UnconfirmedPhone = unconfirmedPhone;
            Requisites = requisites;
        }

        /// <summary>
        /// Carries JsonIgnore, unlike Requisites, which has no such attribute.
        /// </summary>
        [JsonIgnore]
        public string UnconfirmedPhone { get; }

        public Requisites.Requisites Requisites { get; }

        public string ToJson()
        {
            return new Common.JsonSerializer(false, false).Serialize(this);
        }
    }
}
