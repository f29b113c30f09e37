/*
 * One named piece of mail content with its content type and raw bytes, flagged as attachment or
 * not. Name, type and data may be null.
 */
namespace TelnoVik.Talk.Email.Abstractions
{
    public sealed class MessageContent
    {
        public MessageContent(string? name, string? contentType, bool isAttachment, byte[]? data)
        {
            Name = name;
            ContentType = contentType;
            IsAttachment = isAttachment;
            Data = data;
        }

        public string? Name { get; set; }
        public string? ContentType { get; set; }
        public bool IsAttachment { get; set; }
        public byte[]? Data { get; set; }
    }
}
