/*
 * Wraps the database-list lookup as a command that returns a result. Executing it simply hands
 * back what the injected provider returns, and the base class gets a Russian display title.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Tools.Commands;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    class GetKELiteDbInfosCommand : CommandWithResult<IList<KELiteDbInfo>>
    {
        private readonly IKELiteDbInfosProvider provider;

        public GetKELiteDbInfosCommand(IKELiteDbInfosProvider provider)
            : base("Получение списка баз данных")
        {
            this.provider = provider;
        }
        protected override IList<KELiteDbInfo> ExecuteInternal()
        {
            return provider.GetKELiteDbInfos();
        }
    }
}
