/*
 * Wraps one HttpClient that calls a Talk web app's REST API, sending the session sign-in token in
 * the Authorization header on every request. Callers can fetch room details by name or create a
 * domain application token limited to read access on rooms. Both calls throw a plain Exception on
 * any non-success status code. An X-Auth-Token header, once set, stays on the client for all later
 * calls on the same instance. Dispose releases the HttpClient.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelnoVik.Talk.ConferenceTools.Model;

namespace TelnoVik.Talk.ConferenceTools.Talk;

public class TalkClient : IDisposable
{
    private readonly string _appUrl;
    private readonly HttpClient _client;

    public TalkClient(string signinToken, string appUrl)
    {
        _appUrl = appUrl;
        _client = new HttpClient();
        _client.DefaultRequestHeaders.Add("Authorization", "Session " + signinToken);
    }

    public async Task<TalkRoom> GetConferenceId(string roomName, string apiKey)
    {
        if (!string.IsNullOrEmpty(apiKey))
        {
            // Removing the header first keeps a single X-Auth-Token value across repeated calls. A
            // null or empty apiKey leaves any earlier header in place.
            _client.DefaultRequestHeaders.Remove("X-Auth-Token");
            _client.DefaultRequestHeaders.Add("X-Auth-Token", apiKey);
        }

        // roomName is concatenated into the path without escaping.
        var response = await _client.GetAsync(_appUrl + "/api/rooms/" + roomName);

        if (!response.IsSuccessStatusCode)
        {
            throw new Exception("Не удалось получить информацию о комнате " + roomName);
        }

        var content = await response.Content.ReadFromJsonAsync<TalkRoom>();
        return content;
    }

    public async Task<TalkDomainApplication> CreateApplicationToken(string tokenName, DateTime expireDateTime)
    {
        var applicationParams = new TalkDomainApplicationParams
        {
            Name = tokenName,
            Description = tokenName,
            ExpiredAt = expireDateTime,
            Scopes = new[] {new TalkScope {Type = TalkScopeType.Rooms, RestrictionType = TalkScopeRestrictionType.Read}}
        };
        // The request body is serialized with Newtonsoft.Json, while responses are read with
        // System.Text.Json through ReadFromJsonAsync.
        var json = JsonConvert.SerializeObject(applicationParams);
        var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
        var response = await _client.PostAsync(_appUrl + "/api/Domain/applications", stringContent);
        if (!response.IsSuccessStatusCode)
        {
            throw new Exception("Не удалось создать токен " + tokenName);
        }

        var token = await response.Content.ReadFromJsonAsync<TalkDomainApplication>();
        return token;
    }

    public void Dispose()
    {
        _client.Dispose();
    }
}
