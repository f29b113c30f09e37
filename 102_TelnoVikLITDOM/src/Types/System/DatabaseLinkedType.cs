/*
 * Base for types that check against a database. Each Check reads the connection string from
 * configuration, opens a new connection for that call and runs the server check. If the setting is
 * empty, or the connection or query raises a handled exception, the client check runs instead.
 * Subclasses supply the string-based checks, and the node-based ones forward the node's Value
 * unless overridden. The connection is disposed when the call returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TelnoVik.LIT.DOM.Configuration;
using TelnoVik.LIT.DOM.FastChecker;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    // предок типов, читающих данные из БД 
    public abstract class DatabaseLinkedType : BaseType
    {
        public DatabaseLinkedType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public DatabaseLinkedType(TypeDescription typeDescription)
            : base(typeDescription)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            string connectionString = DomCustomConfiguration.GetValueIfExists("Database.System.ConnectionString");
            if (connectionString == String.Empty)
            {
                return ClientCheck(dataTreeNode);
            }
            using (var dbConnection = new SqlConnection(connectionString))
            {
                try
                {
                    dbConnection.Open();
                    // A SqlException thrown inside ServerCheck, not only one from Open, also lands
                    // in the client fallback below.
                    return ServerCheck(dbConnection, dataTreeNode);
                }
                catch (SqlException)
                {
                    return ClientCheck(dataTreeNode);
                }
                catch (InvalidOperationException)
                {
                    return ClientCheck(dataTreeNode);
                }
            }
        }

        /// <summary>
        /// This string overload falls back to the client check only on SqlException.
        /// </summary>
        public override List<CheckResult> Check(string value)
        {
            string connectionString = DomCustomConfiguration.GetValueIfExists("Database.System.ConnectionString");
            if (connectionString == String.Empty)
            {
                return ClientCheck(value);
            }
            using (var dbConnection = new SqlConnection(connectionString))
            {
                try
                {
                    dbConnection.Open();
                    return ServerCheck(dbConnection, value);
                }
                catch (SqlException)
                {
                    return ClientCheck(value);
                }
            }
        }

        /// <summary>
        /// Default node check: forwards dataTreeNode.Value, so subclasses override this only when
        /// they need child nodes, as IdentityCardType does.
        /// </summary>
        protected virtual List<CheckResult> ServerCheck(SqlConnection openedConnection, DataTreeNode dataTreeNode)
        {
            return ServerCheck(openedConnection, dataTreeNode.Value);
        }

        protected abstract List<CheckResult> ServerCheck(SqlConnection openedConnection, string value);

        protected virtual List<CheckResult> ClientCheck(DataTreeNode dataTreeNode)
        {
            return ClientCheck(dataTreeNode.Value);
        }

        protected abstract List<CheckResult> ClientCheck(string value);
    }
}
