using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>A docflow (DC): one report, request or letter exchanged with an authority, with its documents.</summary>
    public interface IDC
    {
        Guid Id { get; }
        DCType DCType { get; }
        /// <summary>The kind's own status, as a number.</summary>
        int Status { get; }
        /// <summary>The status as the lists show it.</summary>
        DCUIStatus UIStatus { get; }
        bool IsArchived { get; }
        bool IsRead { get; }
        DateTime CreateTime { get; }
        /// <summary>When it was sent; null while not sent.</summary>
        DateTime? SendTime { get; }
        /// <summary>The operator (of the program's operators settings) who added it; null when none was named.</summary>
        string OperatorName { get; }
        IOrganization Organization { get; }
        IAccount Account { get; }

        IDocument[] GetDocuments();
        /// <summary>The documents of the class (or interface), in the order they were created.</summary>
        IEnumerable<T> FindDocuments<T>();
        /// <summary>The first document of the class (or interface); null when there is none.</summary>
        T FindDocument<T>();
        /// <summary>The latest created document of the class (or interface); null when there is none.</summary>
        T FindLatestDocument<T>();
        IEnumerable<CheckDocument> CheckDocuments { get; }
    }
}
