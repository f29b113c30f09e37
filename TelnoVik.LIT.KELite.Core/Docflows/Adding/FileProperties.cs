// TelnoVik.LIT.KELite.Core.Docflows.Adding: what a file given to the program to add is: which form, which kind of
// docflow it can start, whether it is a warrant.
using System;
using System.Collections.Generic;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.KELite.Core.Docflows.Adding
{
    /// <summary>The kind of docflow a file can be added as.</summary>
    public enum PossibleDCType
    {
        /// <summary>The file can't be read as any document of the program.</summary>
        Unable,
        /// <summary>A document of a known format that starts no docflow of its own (an attachment, a form of unknown purpose).</summary>
        Unknown,
        /// <summary>A tax report of the formats of 2015.</summary>
        Fns2015Report,
        /// <summary>A tax report of the formats of 2016 and later.</summary>
        Fns2016Report,
        /// <summary>A tax report of the older formats (a report of the tax office's own exchange).</summary>
        MnsReport,
        /// <summary>A document of a submission to the tax office (its inventory or a document it lists).</summary>
        Fns2017Submission,
        /// <summary>A submission to the tax office as its files are added together (the kind of the adding of a submission).</summary>
        Fns534Submission,
        /// <summary>A request for information to the tax office (ION).</summary>
        AddressedStatement,
        Warrant,
        /// <summary>A report to a tax office of the tax privileges (its own page).</summary>
        Report,
        ControlRatio,
        PfrReport,
        /// <summary>A registry of the pension fund.</summary>
        Registry,
        ResourceProvision,
        MessageProperties,
        ExchangeProtocol,
        Fss,
        Stat,
        Sfr
    }

    /// <summary>What a file is, as the analysis of files found.</summary>
    public interface IFileProperties
    {
        string FilePath { get; }
        /// <summary>The form's name; null or empty when the file is of no known form.</summary>
        string FormName { get; }
        PossibleDCType PossibleDCType { get; }
        bool IsWarrant { get; }
    }

    public class FileProperties : IFileProperties
    {
        public FileProperties(string filePath, string formName, PossibleDCType possibleDCType, bool isWarrant)
        {
            FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
            FormName = formName;
            PossibleDCType = possibleDCType;
            IsWarrant = isWarrant;
        }

        public string FilePath { get; }
        public string FormName { get; }
        public PossibleDCType PossibleDCType { get; }
        public bool IsWarrant { get; }

        public override string ToString() => FilePath + " (" + PossibleDCType + ")";
    }

    /// <summary>Finds out what each of the files is.</summary>
    public interface IFilesAnalyzer
    {
        IDictionary<IFile, IFileProperties> Analyze(IEnumerable<IFile> files);
    }

    public interface IAddStatDCWrapper
    {
        void CreateSafely(Action create);
    }

    public class AddStatDCWrapper : AddDCWrapper, IAddStatDCWrapper
    {
        public AddStatDCWrapper() : base("Не удалось добавить отчет в Росстат.")
        {
        }

        public void CreateSafely(Action create) => Run(create);
    }
}
