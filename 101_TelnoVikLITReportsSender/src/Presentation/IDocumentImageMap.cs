using System;
using System.Drawing;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    /// <summary>
    /// Maps a document's type to its icon.
    /// </summary>
    public interface IDocumentImageMap
    {
        /// <summary>Статическое соответствие типа документа изображению.</summary>
        void Add<TDocumentType>([NotNull] Image image) where TDocumentType : IDocument;

        /// <summary>Динамическое правило генерации изображения для типа документа.</summary>
        void Add<TDocumentType>([NotNull] Func<IDocument, Image> getImageFunc) where TDocumentType : IDocument;

        /// <summary>На вход подается документ.</summary>
        /// <returns>Вычисляется тип документа и по типу рассчитывается тема.</returns>
        Image GetImage([NotNull] IDocument document);
    }
}
