/*
 * Checks a four-digit inspection code and, when a connection string is configured, that the code
 * is listed as available in the IMNS table. Without the setting, or when the database raises
 * SqlException, only the format is checked. Empty values are settled by AtomType before this code
 * runs.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Configuration;
using TelnoVik.LIT.DOM.FastChecker;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class IdPolType : AtomType
    {
        public IdPolType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public IdPolType(TypeDescription typeDescription)
            : base(typeDescription)
        {
        }

        protected override CheckResult CheckValue(string value)
        {
            // This reads a different setting from DatabaseLinkedType, so the two kinds of database
            // check are configured separately.
            var connectionString = DomCustomConfiguration.GetValueIfExists("Database.Regusers.ConnectionString");
            if (connectionString == String.Empty)
            {
                return ClientCheck(value);
            }
            var regex = new Regex(@"^\d{4}$");
            // The format is checked first, so a malformed value never reaches the database.
            if (!regex.IsMatch(value))
            {
                return new CheckResult("Значение кода инспекции " + value + " не соответствует формату (4 цифры)",
                                       ErrorLevel.Error);
            }

            using (var dbConnection = new SqlConnection(connectionString))
            {
                try
                {
                    dbConnection.Open();
                    // The code is passed as a parameter, and count(*) comes back as an int. Zero
                    // matches give the "not found" error, e.g. for a well-formed "9999" that is
                    // missing from the table.
                    var cmd = new SqlCommand(
                        "select count(*) from IMNS where availability like 1 and IMNS_CODE=@code", dbConnection);
                    cmd.Parameters.AddWithValue("@code", value);
                    var amount = (int)cmd.ExecuteScalar();

                    if (amount == 0) {
                        return new CheckResult("Код инспекции " + value +
                                               " не найден в базе подключенных ИМНС к вашему оператору связи",
                                               ErrorLevel.Error);
                    }

                    return new CheckResult();
                }
                catch (SqlException)
                {
                    return ClientCheck(value);
                }
            }
        }

        private CheckResult ClientCheck(string value)
        {
           var regex = new Regex(@"^\d{4}$");
            if (!regex.IsMatch(value))
            {
                return new CheckResult("Значение кода инспекции " + value + " не соответствует формату (4 цифры)",
                                        ErrorLevel.Error);
            }

            return new CheckResult();
        }
    }
}
