using JetBrains.Annotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.SettingsTransfer;

/// <summary>
/// All members but SourceEnvironmentName are init-only; id lists default to empty,
/// DiscountsToTransfer to null.
/// </summary>
[PublicAPI]
public sealed class SettingsTransferParameters
{
    public Guid? PortalUserId { get; init; }
    public string FullUserName { get; init; }

    /// <summary>
    /// Flag travels independently of ProductIdsToTransfer; both can be set at once.
    /// </summary>
    public bool TransferSettingsFromAllProducts { get; init; }

    // Имя окружения-источника, указывается для переноса общих настроек и настроек отдельных продуктов
    public string SourceEnvironmentName { get; set; }

    // Идентификаторы общих настроек, которые нужно перенести.
    public string[] CommonSettingIdsToTransfer { get; init; } = Array.Empty<string>();

    // Идентификаторы продуктов, настройки которых нужно перенести.
    public string[] ProductIdsToTransfer { get; init; } = Array.Empty<string>();

    // Задает множество продуктов и скидок для переноса.
    public DiscountTransferParameters DiscountsToTransfer { get; init; }
}
