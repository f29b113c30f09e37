// TelnoVik.LIT.KELite.Core.Utility: docflows found and counted each in a session container of its own.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    public interface IDCUtility
    {
        /// <summary>The docflow with the id; null when there is none.</summary>
        DC FindDC(Guid dcId);
        /// <summary>How many docflows of the kind meet every condition.</summary>
        long CountDCs(DCType dcType, DbExpression[] conditions);
    }

    public class DCUtility : IDCUtility
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        /// <summary>On the program's container.</summary>
        public DCUtility() : this(KEContainer.Instance.Get<ISessionContainerFactory>())
        {
        }

        public DCUtility(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public DC FindDC(Guid dcId)
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().Get<DC>(dcId).Loaded();
        }

        public long CountDCs(DCType dcType, DbExpression[] conditions)
        {
            var condition = conditions == null || conditions.Length == 0 ? DbExpression.True : DbExpression.LogicExpression(LogicOperator.And, conditions);
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().Find(dcType, 0, condition).Count;
        }
    }
}
