/*
 * Serilog.Exceptions destructurer for the MongoDB driver's exception types. After the base
 * destructurer records the standard exception properties, it adds error labels when there are any,
 * then, by the exception's runtime type, the extra properties that type carries. The switch takes
 * the first matching case, so the order of its cases decides what a derived exception gets. For
 * any server exception the connection id is added after the switch.
 */
using MongoDB.Driver;
using Serilog.Exceptions.Core;
using Serilog.Exceptions.Destructurers;

namespace Talk.VKS.Serilog.Exceptions.MongoDb.Destructurers;

/// <summary>
/// Puts into the log event what the MongoDB driver's exceptions carry beyond their message: the server's error
/// code and name of a failed command, the write error and write concern error of a failed write, the connection
/// of a connection failure.
/// </summary>
public class MongoExceptionDestructurer : ExceptionDestructurer
{
    /// <summary>
    /// Exceptions of these listed types are handed to Destructure.
    /// </summary>
    public override Type[] TargetTypes =>
    [
        typeof(MongoException),
        typeof(MongoClientException),
        typeof(MongoConfigurationException),
        typeof(MongoConnectionException),
        typeof(MongoAuthenticationException),
        typeof(MongoServerException),
        typeof(MongoCommandException),
        typeof(MongoWriteConcernException),
        typeof(MongoWriteException),
        typeof(MongoBulkWriteException),
        typeof(MongoExecutionTimeoutException),
        typeof(MongoDuplicateKeyException),
    ];

    public override void Destructure(Exception exception, IExceptionPropertiesBag propertiesBag, Func<Exception, IReadOnlyDictionary<string, object>> destructureException)
    {
        base.Destructure(exception, propertiesBag, destructureException);

        // Labels are added only when there is at least one, so events without labels carry no
        // empty array.
        if (exception is MongoException mongoException && mongoException.ErrorLabels.Count > 0)
            propertiesBag.AddProperty(nameof(MongoException.ErrorLabels), mongoException.ErrorLabels.ToArray());

        switch (exception)
        {
            case MongoConnectionException connectionException:
                // The connection id may be null; the ?. logs null instead of throwing.
                propertiesBag.AddProperty(nameof(MongoConnectionException.ConnectionId), connectionException.ConnectionId?.ToString());
                break;
            // In the driver MongoWriteConcernException and MongoDuplicateKeyException derive from
            // MongoCommandException, so they also take this case and get Code, CodeName and
            // ErrorMessage.
            case MongoCommandException commandException:
                propertiesBag.AddProperty(nameof(MongoCommandException.Code), commandException.Code);
                propertiesBag.AddProperty(nameof(MongoCommandException.CodeName), commandException.CodeName);
                propertiesBag.AddProperty(nameof(MongoCommandException.ErrorMessage), commandException.ErrorMessage);
                break;
            case MongoWriteException writeException:
                // The Category enum is logged as its name string, and an absent write error is
                // logged as null.
                propertiesBag.AddProperty(nameof(MongoWriteException.WriteError), writeException.WriteError == null
                                              ? null
                                              : new { Category = writeException.WriteError.Category.ToString(), writeException.WriteError.Code, writeException.WriteError.Message });
                propertiesBag.AddProperty(nameof(MongoWriteException.WriteConcernError), writeException.WriteConcernError?.Message);
                break;
            case MongoBulkWriteException bulkWriteException:
                // Each bulk write error keeps its Index, the position of the failed request in the
                // batch, so the failing operation can be found.
                propertiesBag.AddProperty(nameof(MongoBulkWriteException.WriteErrors),
                                          bulkWriteException.WriteErrors.Select(e => new { e.Index, Category = e.Category.ToString(), e.Code, e.Message }).ToArray());
                propertiesBag.AddProperty(nameof(MongoBulkWriteException.WriteConcernError), bulkWriteException.WriteConcernError?.Message);
                break;
        }
        // Runs after the switch, so command, write and bulk write exceptions, which are server
        // exceptions in the driver, also get their ConnectionId.
        if (exception is MongoServerException serverException)
            propertiesBag.AddProperty(nameof(MongoServerException.ConnectionId), serverException.ConnectionId?.ToString());
    }
}
