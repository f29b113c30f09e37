/*
 * Error raised by S3Storage for unexpected status codes and wrapped SDK failures.
 */
namespace TelnoVik.Talk.S3;

public class S3Exception : Exception
{
    public S3Exception(string message)
        : base(message)
    {
    }

    public S3Exception(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
