using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Portal.DataModel.Auth.Requests
{
    /// <summary>
    /// Запрос на удаление сессий
    /// </summary>
    [UsedImplicitly]
    public class BatchDeleteSessionsRequest
    {
        /// <summary>
        /// Идентификаторы сессий
        /// </summary>
        [CanBeNull]
        public IList<string> SessionIds { get; set; }
    }
}
