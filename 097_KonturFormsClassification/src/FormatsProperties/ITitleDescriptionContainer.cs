/*
 * Declares title description lookup by gf or by gfv, and an Init that receives an ILog.
 */
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface ITitleDescriptionContainer
    {
        TitleDescription GetFormatTitleDescription(int gf);
        TitleDescription GetFormTitleDescription(int gfv);
        void Init(ILog log);
    }
}
