// Stand-in for Kontur.ThreadManagment (not served by any registry): the thread pool figures a service reports
// in its statistics (the same shape as TelnoVik.Talk.Common.ThreadPoolState of part 088).
namespace Kontur.ThreadManagment
{
    public class ThreadPoolState
    {
        public int MinWorkerThreads { get; set; }
        public int UsedWorkerThreads { get; set; }
        public int MinIocpThreads { get; set; }
        public int UsedIocpThreads { get; set; }
    }
}
