using KE.API.TransportObjects;
using log4net;
using TelnoVik.LIT.KELite.Tools;

namespace KE.API.ExternApiService
{
    /// <summary>XML of a news block of API v1.</summary>
    internal class ExternNewsSerializer : DocumentSerializer<ExternNews>
    {
        public ExternNewsSerializer(ILog log)
            : base(log)
        {
        }
    }

    /// <summary>XML of a transaction of API v1.</summary>
    internal class ExternTransactionSerializer : DocumentSerializer<ExternTransaction>
    {
        public ExternTransactionSerializer(ILog log)
            : base(log)
        {
        }
    }

    /// <summary>XML of the server's answer on a created transaction.</summary>
    internal class ExternTransactionInfoSerializer : DocumentSerializer<ExternTransactionInfo>
    {
        public ExternTransactionInfoSerializer(ILog log)
            : base(log)
        {
        }
    }

    /// <summary>XML of a docflow of API v1 (request and answer).</summary>
    internal class ExternDocflowSerializer<T> : DocumentSerializer<T>
    {
        public ExternDocflowSerializer(ILog log)
            : base(log)
        {
        }
    }
}
