/*
 * Warrant check choice; Yes is 0 and is therefore the default.
 */
namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public enum CheckWarrantOption
    {
        Yes, No, Auto
    }
}
