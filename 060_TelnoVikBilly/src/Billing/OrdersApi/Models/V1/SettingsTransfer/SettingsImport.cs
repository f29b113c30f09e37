/*
 * Describes one settings import run: its id, the user name, the start time and the per-setting
 * tasks. Newtonsoft builds it through the JsonConstructor overload. The parameterless constructor
 * leaves every property at its default, and because the properties are get-only, nothing can fill
 * them later.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.SettingsTransfer;

[PublicAPI]
public class SettingsImport
{
    [JsonConstructor]
    public SettingsImport(Guid id, string userName, DateTimeOffset startDateTime, SettingImportTask[] importTasks)
    {
        Id = id;
        UserName = userName;
        StartDateTime = startDateTime;
        ImportTasks = importTasks;
    }

    public SettingsImport()
    {
    }

    [JsonProperty]
    public Guid Id { get; }

    [JsonProperty]
    public string UserName { get; }

    [JsonProperty]
    public DateTimeOffset StartDateTime { get; }

    [JsonProperty]
    public SettingImportTask[] ImportTasks { get; }
}
