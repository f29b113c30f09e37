/*
 * Builds the options for a user session from talk parameters. It signs in with the token, then
 * takes an application API key from a store in the current directory or creates a new one. With
 * that key it looks up the room's conference id and builds the websocket URI from it.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Talk.ConferenceTools.Session;
using TelnoVik.Talk.ConferenceTools.Session.Store;
using TelnoVik.Talk.ConferenceTools.Talk;

namespace TelnoVik.Talk.ConferenceTools.Extensions
{
    public static class TalkParametersExtensions
    {
        public static async Task<UserSessionOptions> BuildUserSessionOptions(this TalkParameters talkParameters)
        {
            if (string.IsNullOrEmpty(talkParameters.SigninToken))
                throw new Exception("Не задан токен авторизации");
            using var talkClient = new TalkClient(talkParameters.SigninToken, talkParameters.AppUrl);
            var apiKeyStore = new ApiKeyStore("./", null);
            string apiKey;
            // A key missing from the store is created to expire ten days after today's UTC date.
            // It is then written back to the store before use.
            if (!apiKeyStore.TryGetApiKey(out apiKey))
            {
                var expiredAt = DateTime.UtcNow.Date.AddDays(10);
                var domainApplication = await talkClient.CreateApplicationToken($"testUserSession-{DateTime.UtcNow:d}", expiredAt);
                apiKeyStore.UpdateApiKey(domainApplication.Token, domainApplication.ExpiredAt);
                apiKey = domainApplication.Token;
            }
            var talkRoom = await talkClient.GetConferenceId(talkParameters.RoomName, apiKey);
            var websocketUri = talkParameters.WebsocketUrl(talkRoom.ConferenceId);
            return new UserSessionOptions
            {
                Room = talkRoom,
                WebsocketUri = websocketUri,
            };
        }
    }
}
