/*
 * Combines a CryptTask with zip options for an encryption job.
 */
namespace Portal.DataModel.Enigma.Requests
{
    public class EncryptTaskRequest
    {
        public bool Zip { get; set; }

        public string ZipEntryName { get; set; }

        public CryptTask Task { get; set; }

    }
}
