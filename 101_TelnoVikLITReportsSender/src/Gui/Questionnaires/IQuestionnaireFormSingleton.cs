/*
 * Exposes an IQuestionnaireForm through Instance, annotated never to be null.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.Questionnaires
{
    public interface IQuestionnaireFormSingleton
    {
        [NotNull]
        IQuestionnaireForm Instance { get; }
    }
}
