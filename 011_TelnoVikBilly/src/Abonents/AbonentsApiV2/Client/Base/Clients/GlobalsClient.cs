/*
 * Serves fixed reference data with no network call: country codes, abonent types, and which types
 * each country allows. Every getter builds fresh arrays and a fresh dictionary on each access, so
 * a caller that changes one result does not affect later reads.
 */
using System.Collections.Generic;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients
{
    public class GlobalsClient : IGlobalsClient
    {
        public CountryResponse[] Countries => new []
        {
            new CountryResponse("ru", "Российская Федерация"),
            new CountryResponse("kz", "Республика Казахстан"),
            new CountryResponse("by", "Республика Беларусь")
        };
        
        public AbonentTypeResponse[] AbonentTypes => new[]
        {
            new AbonentTypeResponse("person", "ФЛ"),
            new AbonentTypeResponse("individual", "ИП"),
            new AbonentTypeResponse("legal", "ЮЛ")
        };

        /// <summary>
        /// Keys match the Countries codes. ru allows all three types, while kz and by allow only
        /// legal, which lines up with the kz/legal and by/legal creation routes in AbonentsClient.
        /// </summary>
        public Dictionary<string, AbonentTypeResponse[]> AbonentTypesByCountries
        {
            get
            {
                var ruCountryAbonentTypes = new[]
                {
                    new AbonentTypeResponse("person", "ФЛ"), new AbonentTypeResponse("individual", "ИП"), new AbonentTypeResponse("legal", "ЮЛ")
                };

                return new Dictionary<string, AbonentTypeResponse[]>
                {
                    {"ru", ruCountryAbonentTypes},
                    {"kz", new[] {new AbonentTypeResponse("legal", "ЮЛ")}},
                    {"by", new[] {new AbonentTypeResponse("legal", "ЮЛ")}}
                };
            }
        }
    }
}
