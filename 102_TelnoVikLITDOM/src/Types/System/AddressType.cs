/*
 * Validates address values and address nodes through the database-linked path. When a connection
 * can be opened, both the node check and the string check are handed to NewAddress. When it
 * cannot, the client checks report nothing, so the address then passes unchecked.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using TelnoVik.LIT.DOM.FastChecker;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class AddressType : DatabaseLinkedType
    {
        public AddressType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public AddressType(TypeDescription typeDescription)
            : base(typeDescription)
        {
        }

        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, DataTreeNode dataTreeNode)
        {
            return NewAddress.CheckAddressNode(dataTreeNode);
        }

        protected override List<CheckResult> ClientCheck(DataTreeNode dataTreeNode)
        {
            // Without a database, node checks return an empty result list rather than a list
            // holding one success entry.
            return new List<CheckResult>();
        }

        protected override List<CheckResult> ServerCheck(SqlConnection openedConnection, string value)
        {
            return NewAddress.CheckAddressValue(value);
        }

        protected override List<CheckResult> ClientCheck(string value)
        {
            return new List<CheckResult>();
        }
    }
}
