/*
 * Adds attachment, private-message and archive switches to the base chat flags. The default is
 * available and enabled, with attachments allowed. SystemModify copies only AllowAttachments
 * before the base copy, so PrivateMessages and DisableArchive keep their values. Modify sets
 * Enabled, attachments and private messages, and leaves Available alone.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ChatFeatureSettings : FeatureSettings
{
    public bool? PrivateMessages { get; set; } = true;

    internal ChatFeatureSettings(bool available, bool enabled, bool allowAttachments)
        : base(available, enabled)
    {
        AllowAttachments = allowAttachments;
    }

    public bool AllowAttachments { get; set; }
    public bool DisableArchive { get; set; }

    public override void SystemModify(FeatureSettings settings)
    {
        var chatFeatureSettings = (ChatFeatureSettings)settings;
        AllowAttachments = chatFeatureSettings.AllowAttachments;
        base.SystemModify(settings);
    }

    public void Modify(bool enabled, bool allowAttachments, bool privateMessages)
    {
        Enabled = enabled;
        AllowAttachments = allowAttachments;
        PrivateMessages = privateMessages;
    }

    public static ChatFeatureSettings CreateDefault()
        => new(true, true, true);

    public static ChatFeatureSettings Create(bool available, bool enabled, bool allowAttachments)
        => new(available, enabled, allowAttachments);
}
