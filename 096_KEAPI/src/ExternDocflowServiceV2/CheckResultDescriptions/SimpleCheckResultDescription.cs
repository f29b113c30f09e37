/*
 * ICheckResultDescription with no properties of its own.
 */
namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    public class SimpleCheckResultDescription : ICheckResultDescription
    {
    }
}
