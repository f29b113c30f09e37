/*
 * Contract for turning class instances into protected strings and back.
 */
namespace TelnoVik.Talk.Common.Encryption;

public interface IEncryptionService
{
    string ProtectValue<T>(T obj)
        where T : class;

    T? UnprotectValue<T>(string protectedData)
        where T : class;
}
