/*
 * Turns a registration service's CreateIncomingSipCallResponse into log-scope fields and
 * conference join parameters, and a FindUserResponse into log fields. Join parameters reuse the
 * known caller's profile or, when the response has no participant, create an anonymous participant
 * named by the SIP number.
 */
using System.Collections.Generic;
using AngleSharp.Dom;
using TelnoVik.Talk.ConferenceTools.Conference;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Entities;
using TelnoVik.Talk.Telephony.RegistrationService.Domain;

namespace TelnoVik.Talk.SipAdapter.Extensions;

public static class CreateIncomingSipCallResponseExtensions
{
    public static Dictionary<string, object> CreateLogContext(this CreateIncomingSipCallResponse response)
    {
        // Stays true unless the response names a participant, whose key is then logged as
        // callerUserKey.
        var isAnonymous = true;
        var createContext = new Dictionary<string, object>
        {
            ["talkSipCallId"] = response.TalkSipCallId,
            ["roomName"] = response.RoomName,
        };

        if (response.ConferenceParticipant != null)
        {
            createContext["callerUserKey"] = response.ConferenceParticipant.Key;
            isAnonymous = false;
        }

        createContext["isAnonymous"] = isAnonymous;
        return createContext;
    }

    public static Dictionary<string, object> CreateLogContext(this FindUserResponse response)
    {
        // Dereferences response.User, so a response without a user throws.
        return new Dictionary<string, object>
        {
            ["calledUserKey"] = response.User.Key,
        };
    }

    public static ConferenceJoinParams ToConferenceJoinParams(this CreateIncomingSipCallResponse response, string sipNumber, SipAdapterConfiguration sipAdapterConfiguration)
    {
        ConferenceParticipant participant;
        // A known caller keeps its key, names and avatar; the incoming SIP number is attached to
        // it.
        if (response.ConferenceParticipant != null)
        {
            participant = new ConferenceParticipant
            {
                Key = response.ConferenceParticipant.Key,
                FirstName = response.ConferenceParticipant.FirstName,
                LastName = response.ConferenceParticipant.LastName,
                AvatarUrl = response.ConferenceParticipant.AvatarUrl,
                SipNumber = sipNumber,
            };
        }
        else
        {
            // Anonymous callers get a fresh random key on each call, so one number never reuses an
            // identity; the number doubles as the first name.
            participant = new ConferenceParticipant
            {
                Key = Guid.NewGuid().ToString(),
                FirstName = sipNumber,
                LastName = string.Empty,
                SipNumber = sipNumber,
            };
        }

        // Only the Host of DomainUrl is kept for DomainAddress; scheme and path are dropped.
        var domainUrl = new Url(response.DomainUrl);
        return new ConferenceJoinParams
        {
            DomainAddress = domainUrl.Host,
            Participant = participant,
            ConferenceId = response.ConferenceId,
            RoomName = response.RoomName,
            SessionToken = response.AccessToken,
            PinCode = response.PinCode,
            TicketId = response.TicketId,
            ConferenceOptions = response.ConferenceOptions.ToConferenceOptions(sipAdapterConfiguration),
        };
    }
}
