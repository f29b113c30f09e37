/*
 * Reads a 200 Predictor response as a UTF-8 JSON list of heuristic user matches; any other status
 * is left to the service response handler.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Portal.DataModel.Predictor;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    internal class PredictorUserSearchHeuristicMapper : IResponseMapper<OperationResult<IList<UserSearchHeuristicResult>>>
    {
        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Ok;
        }

        public OperationResult<IList<UserSearchHeuristicResult>> Map(Response response)
        {
            var content = Encoding.UTF8.GetString(response.Content.ToArray());
            try
            {
                // "[]" yields a successful empty list, while "null" deserializes to null and falls
                // through to the error below.
                var result = JsonSerializer.DeserializeWithDefaultSettings<IList<UserSearchHeuristicResult>>(content);
                if (result != null)
                {
                    return OperationResult<IList<UserSearchHeuristicResult>>.CreateSuccessful((int)response.Code, result);
                }

            }
            catch (Exception)
            {
                // Ignore
            }

            // Reached on a null result or on any exception while parsing, so malformed JSON gives
            // UnknownError with no response code instead of throwing.
            return OperationResult<IList<UserSearchHeuristicResult>>.CreateError(OperationStatus.UnknownError);
        }
    }
}
