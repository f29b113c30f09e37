/*
 * Creates a new S3Storage for each call.
 */
namespace TelnoVik.Talk.S3;

public class S3StorageFactory : IS3StorageFactory
{
    public IS3Storage Create(S3Configuration configuration)
    {
        return new S3Storage(configuration);
    }
}
