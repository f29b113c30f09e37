/*
 * Serves a form's stored "template" property as its empty document, optionally prefixed with an
 * XML declaration whose encoding ClassificationTrash chooses. GetEmptyFileWithXmlDeclaration
 * builds on GetEmptyFile, so both fail the same way when a gfv has no form or no template.
 */
using Kontur.FormsClassification.Exceptions;
using Kontur.FormsClassification.Trash;

using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification.FictionTools;

public class EmptyFilesCache : IEmptyFilesCache
{
    private readonly IClassification classification;
    private readonly IClassificationTrash classificationTrash;
    private readonly ILog log;

    public EmptyFilesCache(IClassification classification, IClassificationTrash classificationTrash, ILog log)
    {
        log.Debug($"EmptyFilesCache.ctor.");
        this.classification = classification;
        this.classificationTrash = classificationTrash;
        this.log = log.ForContext<EmptyFilesCache>();
    }

    public string GetEmptyFile(int gfv)
    {
        // The TryGetForm result is not checked here. A missing form leaves form null,
        // GetFormTemplate then returns null, and the check below throws.
        classification.TryGetForm(gfv, out var form);
        var template = GetFormTemplate(form);
        if (form != null && template != null)
        {
            return template;
        }

        log.Error($"Не найден template для gfv = '{gfv}'");
        throw new FSDoesntSupportException("Can't get empty file by gfv", gfv, classification);
    }

    public string GetEmptyFileWithXmlDeclaration(int gfv)
    {
        var template = GetEmptyFile(gfv);
        log.Debug("Выполняем GetEncoding для gfv: {0}", gfv);
        // Only an exact "utf-8" header name selects the utf-8 declaration; any other encoding gets
        // the windows-1251 one.
        var encodedTemplate = ((classificationTrash.GetEncoding(gfv).HeaderName == "utf-8") ?
            "<?xml version='1.0' encoding='utf-8'?>" : "<?xml version='1.0' encoding='windows-1251'?>")
            +
            template;
        log.Debug("EmptyFilesCache.GetEmptyFileWithXmlDeclaration успешно выполнен");
        return encodedTemplate;
    }

    private string GetFormTemplate(Form form)
    {
        return form?.Properties["template"];
    }

}
