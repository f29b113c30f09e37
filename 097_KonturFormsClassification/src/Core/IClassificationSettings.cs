
namespace Kontur.FormsClassification.Core
{
    /// <summary>
    /// Declares no members; implementations can only be told apart by type.
    /// </summary>
    public interface IClassificationSettings
    {

    }
}
