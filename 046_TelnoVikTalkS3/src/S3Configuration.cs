/*
 * Connection settings that S3Storage passes to the S3 client.
 */
namespace TelnoVik.Talk.S3;

public class S3Configuration
{
    public string AccessKey { get; init; } = null!;
    public string SecretKey { get; init; } = null!;
    public string Url { get; init; } = null!;
}
