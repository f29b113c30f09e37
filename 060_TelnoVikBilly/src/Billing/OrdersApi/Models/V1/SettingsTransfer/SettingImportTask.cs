/*
 * Immutable status of importing one setting: the setting id, optional start and end times, a
 * status and an error message. The properties are get-only and have no setter, so Newtonsoft fills
 * them through the constructor marked JsonConstructor. It matches the constructor parameters to
 * JSON properties by name.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.SettingsTransfer;

[PublicAPI]
public class SettingImportTask
{
    [JsonConstructor]
    public SettingImportTask(string settingId, DateTimeOffset? startDateTime, DateTimeOffset? endDateTime, ImportTaskStatus status, string errorMessage)
    {
        SettingId = settingId;
        StartDateTime = startDateTime;
        EndDateTime = endDateTime;
        Status = status;
        ErrorMessage = errorMessage;
    }

    [JsonProperty]
    public string SettingId { get; }

    [JsonProperty]
    public DateTimeOffset? StartDateTime { get; }

    [JsonProperty]
    public DateTimeOffset? EndDateTime { get; }

    [JsonProperty]
    public ImportTaskStatus Status { get; }

    [JsonProperty]
    public string ErrorMessage { get; }
}
