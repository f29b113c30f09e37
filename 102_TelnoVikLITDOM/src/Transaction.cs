/*
 * A Transaction groups operations and replays, reverts or logs them as one unit, with Builder as
 * the only outside way to append to it. TableCache keeps reference directories in static memory.
 * Generic table columns are fetched lazily under locks, while the region, district, town, locality
 * and street tables are loaded once at type initialization. AddressChecker validates one address
 * by querying TableCache and appending AddressError entries to a list supplied by the caller. Its
 * CheckRegion call replaces the raw region code with the directory name, and the later checks use
 * that name in their messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    ///<summary>
    ///Операция
    ///</summary>
    public class Transaction : Operation
    {
        /// <summary>
        /// Builder can append through the private AddOperation because a nested class has access to
        /// the private members of its enclosing class.
        /// </summary>
        public class Builder
        {
            public Builder()
            {
                Transaction = new Transaction();
                StopKey = new StopKey();
            }
            public Transaction Transaction { get; private set; }

            public void AddOperation(Operation operation)
            {
                Transaction.AddOperation(operation);
            }
            public StopKey StopKey { get; private set; }
        }

        #region Конструкторы
        public Transaction()
        {
            operations = new ArrayList();
        }
        #endregion
        #region Доступ к полям
        /// <summary>
        /// The wrapper is read-only but live, so operations added later through Builder are visible
        /// through an instance obtained earlier.
        /// </summary>
        public ArrayList Operations => ArrayList.ReadOnly(operations);
        #endregion
        #region Реализация интерфейса Operation
        /// <summary>
        /// Does the operations again in the order they were added.
        /// </summary>
        public override void Do()
        {
            foreach (Operation operation in operations)
                operation.Do();
        }

        public override void Undo()
        {
            // Undoing in reverse order reverts each operation only after every operation added
            // after it has been reverted.
            for (var i = operations.Count - 1; i >= 0; i--)
                ((Operation)operations[i]).Undo();
        }
        #endregion
        #region Сериализация в лог
        /// <summary>
        /// Each operation writes itself as a child of the single "operations" root, in insertion
        /// order.
        /// </summary>
        public XmlDocument LogToXml()
        {
            var result = new XmlDocument();
            var element = result.CreateElement("operations");
            result.AppendChild(element);
            foreach (Operation operation in operations)
                operation.LogToXml(element);
            return result;
        }
        #endregion
        #region Вспомогательные методы
        private void AddOperation(Operation operation)
        {
            operations.Add(operation);
        }
        #endregion
        #region Данные
        private readonly ArrayList operations;

        public class StopKey
        {
        }
        #endregion
    }

    ///<summary>
    ///Класс, который будет предоставлять данные из справочников
    ///с тем, чтобы каждый раз при проверке не открывать для этого соединение и не запрашивать их заново
    ///</summary>
    public static class TableCache
    {
        #region Главные методы публичного класса, которые запрашиваются из других модулей
        ///<summary>
        /// Проверяет, содержится ли значение value в указанной колонке указанной таблицы
        ///</summary>
        public static bool CheckValuePresence(string tableName, string columnName, string value)
        {
            // On a cache miss this opens a fresh connection just for that fetch.
            return CheckValuePresenceInternal(tableName, columnName, value, FetchColumnFromTable);
        }

        ///<summary>
        /// Проверяет, содержится ли значение value в указанной колонке указанной таблицы
        /// получает данные через заранее созданное подключение
        ///</summary>
        public static bool CheckValuePresence(string tableName, string columnName, string value, SqlConnection openedConnection)
        {
            // The caller's connection is captured by the lambda and only used if the column is not
            // cached yet; the caller keeps ownership and must pass it already open.
            return CheckValuePresenceInternal(tableName, columnName, value, (tn, cn) => FetchColumnFromTable(tn, cn, openedConnection));
        }

        ///<summary>
        /// Проверяет, содержится ли название name для кода code в указанной адресной таблице
        ///</summary>
        public static bool CheckAddressPresence(string tableName, string code, string name)
        {
            // Only trailing spaces are removed, and matching is case-insensitive through the ru-RU
            // comparer. The table name must be one of REGIONS, RAION or TOWNS, otherwise the
            // indexer throws KeyNotFoundException.
            code = code.TrimEnd(' ');
            name = name.TrimEnd(' ');
            return simpleAddressReferenceTables[tableName].ContainsKey(code)
                   && simpleAddressReferenceTables[tableName][code].Contains(name);
        }

        ///<summary>
        /// Проверяет, содержится ли населённый пункт в базе
        ///</summary>
        public static bool CheckNaspunktPresence(string code, string town, string name)
        {
            code = code.TrimEnd(' ');
            town = town.TrimEnd(' ');
            name = name.TrimEnd(' ');
            return CheckNaspunktPresenceTrimmed(code, town, name);
        }

        ///<summary>
        /// Проверяет, содержится ли населённый пункт в базе с учётом района
        ///</summary>
        public static bool CheckNaspunktPresence(string code, string town, string name, string district)
        {
            code = code.TrimEnd(' ');
            town = town.TrimEnd(' ');
            name = name.TrimEnd(' ');
            district = district.TrimEnd(' ');
            // Because && short-circuits, the three-level indexing only runs after
            // CheckNaspunktPresenceTrimmed has confirmed that every key exists.
            return CheckNaspunktPresenceTrimmed(code, town, name)
                && naspunktAddressReferenceTable[code][town][name].Contains(district);
        }

        ///<summary>
        /// Проверяет, содержится ли такая улица в базе данных
        ///</summary>
        public static bool CheckStreetPresence(string code, string punkt)
        {
            code = code.TrimEnd(' ');
            punkt = punkt.TrimEnd(' ');
            // Returns true when the locality has any street rows at all; CheckStreet uses this to
            // detect that a street name was expected.
            return streetsAddressReferenceTable.ContainsKey(code)
                && streetsAddressReferenceTable[code].ContainsKey(punkt);
        }

        ///<summary>
        /// Проверяет, содержится ли такая улица в базе данных (указываем найденный населённый пункт)
        ///</summary>
        public static bool CheckStreetPresence(string code, string punkt, string street)
        {
            code = code.TrimEnd(' ');
            punkt = punkt.TrimEnd(' ');
            street = street.TrimEnd(' ');
            return streetsAddressReferenceTable.ContainsKey(code)
                && streetsAddressReferenceTable[code].ContainsKey(punkt)
                && streetsAddressReferenceTable[code][punkt].street.Contains(street);
        }

        /// <summary>
        /// Answers whether the directory holds any street for this town inside the given locality
        /// key.
        /// </summary>
        public static bool CheckStreetPresenceInTown(string code, string punkt, string town)
        {
            code = code.TrimEnd(' ');
            punkt = punkt.TrimEnd(' ');
            town = town.TrimEnd(' ');
            return streetsAddressReferenceTable.ContainsKey(code)
                && streetsAddressReferenceTable[code].ContainsKey(punkt)
                && streetsAddressReferenceTable[code][punkt].townStreet.ContainsKey(town);
        }

        public static bool CheckStreetPresenceInTown(string code, string punkt, string town, string street)
        {
            code = code.TrimEnd(' ');
            punkt = punkt.TrimEnd(' ');
            town = town.TrimEnd(' ');
            street = street.TrimEnd(' ');
            return streetsAddressReferenceTable.ContainsKey(code)
                && streetsAddressReferenceTable[code].ContainsKey(punkt)
                && streetsAddressReferenceTable[code][punkt].townStreet.ContainsKey(town)
                && streetsAddressReferenceTable[code][punkt].townStreet[town].Contains(street);
        }
        #endregion

        #region Методы, которые могут потребоваться внешним модулям
        ///<summary>
        ///Позволяет узнать полное имя региона по его коду
        ///</summary>
        public static string GetRegionNameByCode(string code)
        {
            code = code.TrimEnd(' ');
            HashSet<string> innerRegions;
            // On a miss TryGetValue leaves the set null. When one code has several names, which
            // name is returned depends on the enumeration order of the HashSet.
            simpleAddressReferenceTables["REGIONS"].TryGetValue(code, out innerRegions);

            return innerRegions == null ? null : innerRegions.FirstOrDefault();
        }
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// The lock on referenceTables only guards the get-or-create step for a table. For example,
        /// the first call for ("state", "kod") loads the whole column and later calls only read the
        /// set. If the fetch throws, nothing is stored, so the next call tries again.
        /// </summary>
        private static bool CheckValuePresenceInternal(string tableName, string columnName, string value, FetchDelegate fetchDelegate)
        {
            value = value.TrimEnd(' ');
            Dictionary<string, HashSet<string>> table;
            lock (referenceTables)
            {
                if (!referenceTables.ContainsKey(tableName))
                    referenceTables[tableName] = new Dictionary<string, HashSet<string>>(ciStringComparer);
                table = referenceTables[tableName];
            }
            // Locks on the per-table dictionary so fetches for different tables can run in
            // parallel; the final read below also runs under this lock.
            lock (table)
            {
                if (!table.ContainsKey(columnName))
                {
                    // Interning makes every cached column key share one string instance.
                    columnName = string.Intern(columnName);
                    table[columnName] = fetchDelegate(tableName, columnName);
                }
                return table[columnName].Contains(value);
            }
        }

        private static bool CheckNaspunktPresenceTrimmed(string code, string town, string name)
        {
            return naspunktAddressReferenceTable.ContainsKey(code)
                && naspunktAddressReferenceTable[code].ContainsKey(town)
                && naspunktAddressReferenceTable[code][town].ContainsKey(name);
        }

        private static HashSet<string> FetchColumnFromTable(string tableName, string columnName)
        {
            // The connection is disposed once the column set has been read.
            using (var connection = new SqlConnection(DbConnectionString))
            {
                connection.Open();
                return FetchColumnFromTable(tableName, columnName, connection);
            }
        }

        private static HashSet<string> FetchColumnFromTable(string tableName, string columnName, SqlConnection connection)
        {
            // Brackets are doubled as in T-SQL identifier quoting, so a column named a]b is sent
            // as [a]]b].
            var query = "SELECT [" + columnName.Replace("]", "]]") + "] FROM [" + tableName.Replace("]", "]]") + "]";
            var result = new HashSet<string>(ciStringComparer);
            using (var command = new SqlCommand(query, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(string.Intern(reader[0].ToString()));
                return result;
            }
        }

        /// <summary>
        /// Builds a map from table to code to the set of names for three tables. Several rows with
        /// one code add their names to a single set.
        /// </summary>
        private static Dictionary<string, Dictionary<string, HashSet<string>>> FetchSimpleAddressTables()
        {
            var result = new Dictionary<string, Dictionary<string, HashSet<string>>>(ciStringComparer);
            using (var connection = new SqlConnection(DbConnectionString))
            {
                connection.Open();
                SimpleAddressColumns[] columns =
                {
                    new SimpleAddressColumns("REGIONS", "kod", "name"),
                    new SimpleAddressColumns("RAION", "kod_r", "name_rn"),
                    new SimpleAddressColumns("TOWNS", "kod_r", "name_town")
                };
                foreach (var column in columns)
                {
                    result[column.table] = new Dictionary<string, HashSet<string>>(ciStringComparer);
                    using (var command = new SqlCommand("select [" + column.code + "], [" + column.name + "] from [" + column.table + "]", connection))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL, or any value that is not a string, is stored as the empty
                            // string.
                            var code = string.Intern(reader[0] as string ?? "");
                            var name = string.Intern(reader[1] as string ?? "");
                            if (!result[column.table].ContainsKey(code))
                                result[column.table][code] = new HashSet<string>(ciStringComparer);
                            result[column.table][code].Add(name);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Builds a map from region code to town to locality name to districts. Rows with a NULL
        /// town end up under the "" key, which is the key CheckPunkt passes when no town was
        /// entered.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, HashSet<string>>>> FetchNaspunktTable()
        {
            var result = new Dictionary<string, Dictionary<string, Dictionary<string, HashSet<string>>>>(ciStringComparer);
            using (var connection = new SqlConnection(DbConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("select [kod_r], [town], [name_np], [district] from [naspunkt]", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var code = string.Intern(reader[0] as string ?? "");
                        var town = string.Intern(reader[1] as string ?? "");
                        var name = string.Intern(reader[2] as string ?? "");
                        var district = string.Intern(reader[3] as string ?? "");

                        if (!result.ContainsKey(code))
                            result[code] = new Dictionary<string, Dictionary<string, HashSet<string>>>(ciStringComparer);
                        if (!result[code].ContainsKey(town))
                            result[code][town] = new Dictionary<string, HashSet<string>>(ciStringComparer);
                        if (!result[code][town].ContainsKey(name))
                            result[code][town][name] = new HashSet<string>(ciStringComparer);
                        result[code][town][name].Add(district);
                    }
                    return result;
                }
            }
        }

        private static Dictionary<string, Dictionary<string, StreetsTableCacheTownStreetBranch>> FetchStreetsTable()
        {
            // The outer level compares codes with OrdinalIgnoreCase, while every inner level uses
            // the ru-RU comparer.
            var result = new Dictionary<string, Dictionary<string, StreetsTableCacheTownStreetBranch>>(StringComparer.OrdinalIgnoreCase);
            using (var connection = new SqlConnection(DbConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("select [kod_r], [town], [punkt], [street] from [streets]", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var code = string.Intern(reader[0] as string ?? "");
                        var town = string.Intern(reader[1] as string ?? "");
                        var punkt = string.Intern(reader[2] as string ?? "");
                        var street = string.Intern(reader[3] as string ?? "");

                        if (!result.ContainsKey(code))
                            result[code] = new Dictionary<string, StreetsTableCacheTownStreetBranch>(ciStringComparer);
                        if (!result[code].ContainsKey(punkt))
                            result[code][punkt] = new StreetsTableCacheTownStreetBranch(ciStringComparer);
                        if (!result[code][punkt].townStreet.ContainsKey(town))
                            result[code][punkt].townStreet[town] = new HashSet<string>(ciStringComparer);
                        // Each street goes into both its town's set and the set for the whole
                        // locality, which keeps both lookup paths in step.
                        result[code][punkt].townStreet[town].Add(street);
                        result[code][punkt].street.Add(street);
                    }
                    return result;
                }
            }
        }
        #endregion

        #region Поля
        /// <summary>
        /// A culture-aware, case-insensitive comparer shared by every cached dictionary and set.
        /// </summary>
        private static readonly StringComparer ciStringComparer = StringComparer.Create(new System.Globalization.CultureInfo("ru-RU"), true);

        private static readonly Dictionary<string, Dictionary<string, HashSet<string>>> referenceTables
            = new Dictionary<string, Dictionary<string, HashSet<string>>>(ciStringComparer);

        /// <summary>
        /// Static initializers run in textual order when the type is first used, so
        /// ciStringComparer must stay above these fields. Otherwise the fetch methods would get
        /// null and build dictionaries with the default case-sensitive comparer.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, HashSet<string>>> simpleAddressReferenceTables = FetchSimpleAddressTables();

        private static readonly Dictionary<string, Dictionary<string, StreetsTableCacheTownStreetBranch>> streetsAddressReferenceTable = FetchStreetsTable();

        private static readonly Dictionary<string, Dictionary<string, Dictionary<string, HashSet<string>>>> naspunktAddressReferenceTable = FetchNaspunktTable();

        /// <summary>
        /// Lets CheckValuePresenceInternal fetch either through a new connection or through one
        /// already opened by the caller.
        /// </summary>
        private delegate HashSet<string> FetchDelegate(string tableName, string columnName);

        /// <summary>
        /// The configuration key is read again on every access.
        /// </summary>
        private static string DbConnectionString => TelnoVik.LIT.DOM.Configuration.DomCustomConfiguration.GetValueIfExists("Database.System.ConnectionString");
        #endregion
    }

    /// <summary>
    /// Holds the table, code column and name column for one query in FetchSimpleAddressTables.
    /// </summary>
    internal class SimpleAddressColumns
    {
        public SimpleAddressColumns(string table, string code, string name)
        {
            this.table = table;
            this.code = code;
            this.name = name;
        }

        public readonly string table;

        public readonly string code;

        public readonly string name;
    }

    /// <summary>
    /// Holds the street set for a whole locality next to the per-town street sets of the same
    /// locality.
    /// </summary>
    internal class StreetsTableCacheTownStreetBranch
    {
        public StreetsTableCacheTownStreetBranch(IEqualityComparer<string> stringComparer)
        {
            street = new HashSet<string>(stringComparer);
            townStreet = new Dictionary<string, HashSet<string>>(stringComparer);
        }

        public readonly HashSet<string> street;

        public readonly Dictionary<string, HashSet<string>> townStreet;
    }

    ///<summary>
    ///Основной класс, который работает со справочником, но не умеет работать с DOM
    ///</summary>
    internal class AddressChecker
    {
        #region Конструкторы
        ///<summary>
        /// Конструктор
        ///</summary>
        public AddressChecker(
            string state,
            string region,
            string district,
            string town,
            string punkt,
            string street)
        {
            this.state = state;
            // regionName starts as the raw code, so messages show the code if CheckRegion has not
            // run or did not find it.
            this.region = regionName = region;
            this.district = district;
            this.town = town;
            this.punkt = punkt;
            this.street = street;
        }
        #endregion

        #region Методы проверки
        ///<summary>
        /// Проверяет государство
        ///</summary>
        public void CheckState(List<AddressError> errors, ErrorLevel level)
        {
            if (String.IsNullOrEmpty(state))
                return;
            // The "kod" column of "state" is loaded lazily through the generic cache the first
            // time this is called.
            var success = TableCache.CheckValuePresence("state", "kod", state);
            if (!success)
                errors.Add(new AddressError("Значение кода государства не было найдено в справочнике", level, state));
        }

        ///<summary>
        /// Проверяет регион, запоминая полное название региона для использования в дальнейшем
        ///</summary>
        public void CheckRegion(List<AddressError> errors, ErrorLevel level)
        {
            // On success this replaces regionName, which the later checks then use in their
            // messages.
            var regionNameFromTable = TableCache.GetRegionNameByCode(region);
            if (regionNameFromTable == null)
                errors.Add(new AddressError("Значение кода региона не было найдено в справочнике", level, region));
            else
                regionName = regionNameFromTable;
        }

        ///<summary>
        /// Проверяет район для выбранного региона
        ///</summary>
        public void CheckDistrict(List<AddressError> errors, ErrorLevel level)
        {
            if (String.IsNullOrEmpty(district))
                return;
            // RAION is keyed by region code, so a district only matches if it belongs to this
            // region.
            var success = TableCache.CheckAddressPresence("RAION", region, district);
            if (!success)
                errors.Add(new AddressError("Название района не было найдено в справочнике для региона " + regionName, level, district));
        }

        ///<summary>
        /// Проверяет город, запрашивая именно для выбранного ранее региона
        ///</summary>
        public void CheckTown(List<AddressError> errors, ErrorLevel level)
        {
            if (String.IsNullOrEmpty(town))
                return;
            var success = TableCache.CheckAddressPresence("TOWNS", region, town);
            if (!success)
                errors.Add(new AddressError("Название города не было найдено в справочнике для региона " + regionName, level, town));
        }

        ///<summary>
        /// Проверяет населённый пункт, запрашивая именно для выбранного ранее региона
        ///</summary>
        public void CheckPunkt(List<AddressError> errors, ErrorLevel level)
        {
            if (String.IsNullOrEmpty(punkt))
                return;
            var entityInSentence = String.Empty;
            bool success;
            // The lookup path follows what is filled in: town first, then district with an empty
            // town key, then empty town and district. For example, an empty town with district "X"
            // checks whether naspunkt[region][""][punkt] contains "X".
            if (!String.IsNullOrEmpty(town))
            {
                success = TableCache.CheckNaspunktPresence(region, town, punkt);
                entityInSentence = ", " + town;
            }
            else if (!String.IsNullOrEmpty(district))
            {
                success = TableCache.CheckNaspunktPresence(region, "", punkt, district);
                entityInSentence = ", " + district;
            }
            else
                success = TableCache.CheckNaspunktPresence(region, "", punkt, "");
            if (!success)
                errors.Add(new AddressError("Название населенного пункта не было найдено в справочнике для региона " + regionName + entityInSentence, level, punkt));
        }

        ///<summary>
        /// Проверяет, что пользователь заполнил или город или населённый пункт
        ///</summary>
        public void CheckTownPunktNotEmptyTogether(List<AddressError> errors, ErrorLevel level)
        {
            // Adds one error when the town and the locality are both null or empty.
            if (String.IsNullOrEmpty(town) && String.IsNullOrEmpty(punkt))
                errors.Add(new AddressError("Должно быть заполнено наименование города или наименование населенного пункта", level));
        }

        ///<summary>
        /// Проверяет улицу
        ///</summary>
        public void CheckStreet(List<AddressError> errors, ErrorLevel level)
        {
            var entityInSentence = String.Empty;
            bool success;
            // With a street given, the lookup goes through the locality if present, otherwise the
            // town, otherwise the empty locality and town keys.
            if (!String.IsNullOrEmpty(street))
            {
                if (!String.IsNullOrEmpty(punkt))
                {
                    success = TableCache.CheckStreetPresence(region, punkt, street);
                    entityInSentence = ", " + punkt;
                }
                else if (!String.IsNullOrEmpty(town))
                {
                    success = TableCache.CheckStreetPresenceInTown(region, "", town, street);
                    entityInSentence = ", " + town;
                }
                else
                    success = TableCache.CheckStreetPresenceInTown(region, "", "", street);
                if (!success)
                    errors.Add(new AddressError("Название улицы не было найдено в справочнике для региона " + regionName + entityInSentence, level, street));
            }
            else
            {
                if (!String.IsNullOrEmpty(punkt))
                {
                    success = TableCache.CheckStreetPresence(region, punkt);
                    entityInSentence = ", " + punkt;
                }
                else if (!String.IsNullOrEmpty(town))
                {
                    success = TableCache.CheckStreetPresenceInTown(region, "", town);
                    entityInSentence = ", " + town;
                }
                else
                    success = TableCache.CheckStreetPresenceInTown(region, "", "");
                // The logic is inverted here: an error is added when the directory does have
                // streets for the place, because a street name was then expected but left empty.
                if (success)
                    errors.Add(new AddressError("Отсутствует название улицы для региона " + regionName + entityInSentence, level));
            }
        }
        #endregion

        #region Поля
        private readonly string state;
        private readonly string region;
        private readonly string district;
        private readonly string town;
        private readonly string punkt;
        private readonly string street;

        /// <summary>
        /// The only mutable field; CheckRegion overwrites it with the directory name.
        /// </summary>
        private string regionName;
        #endregion
    }

    ///<summary>
    ///Класс ошибки адреса
    ///</summary>
    internal class AddressError
    {
        ///<summary>
        ///Конструктор класса
        ///</summary>
        public AddressError(string description, ErrorLevel errorLevel, string value = null)
        {
            Description = description;
            ErrorLevel = errorLevel;
            // Value stays null when an error is not tied to a single field, such as a missing
            // region or street name.
            Value = value;
        }

        public string Description { get; }

        public ErrorLevel ErrorLevel { get; }

        public string Value { get; }
    }
}
