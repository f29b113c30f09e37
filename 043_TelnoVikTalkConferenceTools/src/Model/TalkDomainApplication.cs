/*
 * Application token data; Token and ExpiredAt are what the API key store saves.
 */
using System;

namespace TelnoVik.Talk.ConferenceTools.Model;

public class TalkDomainApplication
{
    public string Name { get; set; }

    public string Description { get; set; }
    public DateTime ExpiredAt { get; set; }

    public string Token { get; set; }
}
