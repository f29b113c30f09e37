/*
 * Exposes the abonents API's reference data as properties: countries, abonent types, and abonent
 * types grouped under string keys.
 */
using System.Collections.Generic;
using TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Dto.Responses.Others;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client.Base.Clients.Interfaces;

public interface IGlobalsClient
{
    CountryResponse[] Countries { get; }
    AbonentTypeResponse[] AbonentTypes { get; }
    Dictionary<string, AbonentTypeResponse[]> AbonentTypesByCountries { get; }
}
