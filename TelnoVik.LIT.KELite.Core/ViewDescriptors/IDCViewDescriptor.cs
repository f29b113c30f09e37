// TelnoVik.LIT.KELite.Core.ViewDescriptors: what the program's lists show of a docflow, read from it once.
using System;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors
{
    /// <summary>
    /// A docflow as the lists show it: its values as they were when the descriptor was made, and what may be done to
    /// it. The marks the user changes from the list (read, archived, sent) are set on the descriptor until it is made
    /// again. Each kind of docflow adds its own columns in an interface of its own that derives from this one. Descriptors
    /// compare in the lists' default order.
    /// </summary>
    public interface IDCViewDescriptor : IComparable
    {
        Guid Id { get; }
        DCType DCType { get; }
        /// <summary>The status as the lists show it.</summary>
        DCUIStatus DCUIStatus { get; }
        /// <summary>The organization's id in the program's database as text; empty when the docflow has none.</summary>
        string OrganizationId { get; }
        string OrganizationTitle { get; }
        /// <summary>The operator who added the docflow; empty when none was named.</summary>
        string OperatorName { get; }
        DateTime? SendTime { get; set; }
        bool IsArchived { get; set; }
        bool IsRead { get; set; }

        bool CanCheck { get; }
        bool CanSend { get; }
        /// <summary>Whether it can be sent when its check found errors.</summary>
        bool CanSendWithErrors { get; }
        bool CanRemove { get; }
        /// <summary>Whether its printed form can be asked for.</summary>
        bool CanPrint { get; }
        /// <summary>Where the docflow's printed form is (its latest one); None when none was asked for.</summary>
        PrintFormStatus PrintStatus { get; }
        bool IsArchivable { get; }
        /// <summary>Whether the automatic archiving may move it (its exchange is over).</summary>
        bool IsAutoArchivable { get; }
    }
}
