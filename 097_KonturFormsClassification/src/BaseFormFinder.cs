/*
 * Base class for finders that pick classification forms from one file's properties. The
 * constructor reads every property from the given reader at once, so the stream is consumed when
 * the finder is built, not when it searches. FindAllForms keeps only the forms whose
 * "resolving:readers" names, expanded through ReadersMapping, include this finder's reader type.
 * It then hands that subset to the subclass's FindAmongAllowed.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Resolver.FileReaders;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification
{
    internal abstract class BaseFormFinder<TProperties> : IFormFinder
    {
        protected readonly ILog log;

        protected BaseFormFinder(BaseFileReader<TProperties> fileReader, ILog log)
        {
            FileReader = fileReader;
            this.log = log;
            Properties = fileReader.ReadAllProperties();
        }

        public TProperties Properties { get; }
        public BaseFileReader<TProperties> FileReader { get; }

        public IList<Form> FindAllForms(IReadOnlyDictionary<int, Form> formsDict)
        {
            var checkedDict = formsDict.Where(f => CheckUseFormFinder(f.Value))
                                       .ToDictionary(pair => pair.Key, pair => pair.Value);
            return FindAmongAllowed(checkedDict);
        }

        public IFileReaderInfo GetUsedReaderInfo()
        {
            return FileReader;
        }

        private bool CheckUseFormFinder(Form form)
        {
            // A missing attribute gives an empty name list rather than null, and names are split
            // on commas without trimming.
            var readers = form.Properties["resolving:readers"]?.Split(',') ?? new string[0];
            var possibleReaders = ReadersMapping.GetAllPossibleReadersNames(readers);
            return possibleReaders.Contains(GetUsedReaderInfo().ReaderType);
        }

        public abstract int PropertiesCount { get; }
        public abstract IList<Form> FindAmongAllowed(Dictionary<int, Form> formsDict);
    }
}
