/*
 * Maps a document's exact runtime type to a function that produces its icon. A fixed image is
 * wrapped into such a function. Types with no entry fall back to the small simple-document image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class DocumentImageMap : IDocumentImageMap
    {
        public void Add<TDocumentType>([NotNull] Image image)
            where TDocumentType : IDocument
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            Add<TDocumentType>(document => image);
        }

        public void Add<TDocumentType>([NotNull] Func<IDocument, Image> getImageForDocument)
            where TDocumentType : IDocument
        {
            if (getImageForDocument == null)
                throw new ArgumentNullException(nameof(getImageForDocument));
            // Dictionary.Add throws ArgumentException if the type is already registered, so each
            // type can be mapped only once.
            imageDictionary.Add(typeof(TDocumentType), getImageForDocument);
        }

        [NotNull]
        public Image GetImage(IDocument document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            Func<IDocument, Image> func;
            // The lookup uses GetType(), so a subclass of a registered type does not match and
            // gets the fallback image.
            if (!imageDictionary.TryGetValue(document.GetType(), out func))
                return ReportsSenderImagesAccessor.SimpleDocument.Small;
            return func(document);
        }

        [NotNull] private readonly Dictionary<Type, Func<IDocument, Image>> imageDictionary =
            new Dictionary<Type, Func<IDocument, Image>>();
    }
}
