/*
 * Reads a 200 Predictor response as plain UTF-8 text and converts it into the result type chosen
 * by T.
 */
using System;
using System.Text;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Common
{
    internal class PredictorResponseMapper<T> : IResponseMapper<OperationResult<T>>
    {
        public bool CanMap(Response response)
        {
            return response.Code == ResponseCode.Ok;
        }

        public OperationResult<T> Map(Response response)
        {
            var content = Encoding.UTF8.GetString(response.Content.ToArray());

            if (typeof(T) == typeof(AbonentAndUserHolder))
            {
                // Expects two tab-separated GUIDs, account first and user second: "<abon>\t<user>"
                // gives AbonId from part 0 and UserId from part 1. Text that is not a GUID makes
                // the Guid constructor throw FormatException.
                var ids = content.Split('\t');
                var abonentAndUserHolder = new AbonentAndUserHolder
                {
                    AbonId = new Guid(ids[0]),
                    UserId = new Guid(ids[1])
                };
                return OperationResult<T>.CreateSuccessful((int)response.Code, (T)(object)abonentAndUserHolder);
            }

            if (typeof(T) == typeof(Guid))
            {
                return OperationResult<T>.CreateSuccessful((int)response.Code, (T)(object)new Guid(content));
            }


            // Any other T yields UnknownError with no response code, even though the status was
            // 200.
            return OperationResult<T>.CreateError(OperationStatus.UnknownError);
        }
    }
}
