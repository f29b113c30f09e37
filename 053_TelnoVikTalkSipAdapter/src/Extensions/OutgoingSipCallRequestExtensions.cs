/*
 * Maps an OutgoingSipCallRequest into what CallsController needs: conference join parameters, PBX
 * connection settings, log-scope pairs and the SIP library's contact type. Join parameters mirror
 * the incoming-call mapping, but the participant's SIP number is the dialled ToNumber. PBX
 * settings come from the deployment's fixed configuration when one exists, otherwise from the
 * request.
 */
using AngleSharp.Dom;
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.SipAdapter.Client.Entities.Request;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Entities;
using TelnoVik.Talk.Sip.Common.Sip;
using SipContact = TelnoVik.Talk.Sip.Common.Sip.SipContact;
using ConferenceParticipant = TelnoVik.Talk.ConferenceTools.Conference.ConferenceParticipant;

namespace TelnoVik.Talk.SipAdapter.Extensions;

public static class OutgoingSipCallRequestExtensions
{
    public static ConferenceJoinParams ToConferenceJoinParams(this OutgoingSipCallRequest request, SipAdapterConfiguration sipAdapterConfiguration)
    {
        ConferenceParticipant participant;
        // A known participant keeps its key, names and avatar, with ToNumber attached as its SIP
        // number.
        if (request.ConferenceParticipant != null)
        {
            participant = new ConferenceParticipant
            {
                Key = request.ConferenceParticipant.Key,
                FirstName = request.ConferenceParticipant.FirstName,
                LastName = request.ConferenceParticipant.LastName,
                AvatarUrl = request.ConferenceParticipant.AvatarUrl,
                SipNumber = request.ToNumber,
            };
        }
        else
        {
            // Without a participant a new random key is made each time, e.g. ToNumber 1001 gives
            // FirstName 1001, SipNumber 1001 and an empty LastName.
            participant = new ConferenceParticipant
            {
                Key = Guid.NewGuid().ToString(),
                FirstName = request.ToNumber,
                LastName = string.Empty,
                SipNumber = request.ToNumber,
            };
        }

        // Keeps only the Host of DomainUrl for DomainAddress.
        var domainUrl = new Url(request.DomainUrl);
        return new ConferenceJoinParams
        {
            DomainAddress = domainUrl.Host,
            Participant = participant,
            ConferenceId = request.ConferenceId,
            RoomName = request.RoomName,
            SessionToken = request.AccessToken,
            PinCode = request.PinCode,
            TicketId = request.TicketId,
            ConferenceOptions = request.ConferenceOptions.ToConferenceOptions(sipAdapterConfiguration),
        };
    }

    public static PbxConnectionSettings ToPbxConnectionSettings(this PbxSettings pbxSettings, ISipAdapterPbxConfig sipAdapterPbxConfig)
    {
        // A configured PBX wins outright: request PbxSettings are ignored, not merged, whenever
        // Pbx is set, as with OnPremSipAdapterPbxConfig.
        var pbxConfiguration = sipAdapterPbxConfig.Pbx;
        if (pbxConfiguration != null)
        {
            return new PbxConnectionSettings
            {
                ServerAddress = pbxConfiguration.ServerAddress,
                Domain = pbxConfiguration.Domain,
                Username = pbxConfiguration.Username,
                Password = pbxConfiguration.Password,
                EnableSetNumberFrom = pbxConfiguration.EnableSetNumberFrom,
                FromDomain = pbxConfiguration.FromDomain,
            };
        }

        // Reached only without a configured PBX, as with SipAdapterPbxConfig; a request lacking
        // PbxSettings throws here.
        ArgumentNullException.ThrowIfNull(pbxSettings);
        return new PbxConnectionSettings
        {
            ServerAddress = pbxSettings.ServerAddress,
            Domain = pbxSettings.Domain,
            Username = pbxSettings.Username,
            Password = pbxSettings.Password,
            EnableSetNumberFrom = pbxSettings.EnableSetNumberFrom,
            FromDomain = pbxSettings.FromDomain,
        };
    }

    /// <summary>
    /// Reads FromSipContact.Number, so a request without FromSipContact throws before the
    /// controller's first log line.
    /// </summary>
    public static (string, object)[] CreateLogContext(this OutgoingSipCallRequest request)
    {
        return
        [
            ("domainId", request.DomainId),
            ("talkSipCallId", request.TalkSipCallId),
            ("roomName", request.RoomName),
            ("sipNumber", request.ToNumber),
            ("fromNumber", request.FromSipContact.Number),
        ];
    }

    /// <summary>
    /// Copies number and display name from the client API contact into the SIP library's
    /// SipContact.
    /// </summary>
    public static SipContact ToSipContract(this Client.Entities.Request.SipContact sipContact)
    {
        return new SipContact
        {
            Number = sipContact.Number,
            DisplayName = sipContact.DisplayName,
        };
    }
}
