/*
 * Request data for an application token: name, description, expiry time and scopes.
 */
using System;

namespace TelnoVik.Talk.ConferenceTools.Model;

public class TalkDomainApplicationParams
{
    public string Name { get; set; }

    public string Description { get; set; }

    public DateTime ExpiredAt { get; set; }

    public TalkScope[] Scopes { get; set; }
}
