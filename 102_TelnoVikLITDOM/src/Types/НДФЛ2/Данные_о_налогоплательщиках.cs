/*
 * Checks a report's list of taxpayer records for repeated people after the default checks run. For
 * each Данные_о_налогоплательщике child, it reads ИННФЛ, ОКАТО, the three ФИО parts and
 * УдЛичн/СерНом under ФизЛицо. It then tests two rules: the identifying key must be new in the
 * keys set, and a СерНом already seen must belong to the same name and ИННФЛ. Both rules keep
 * their state in instance fields that the helper methods share.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class Данные_о_налогоплательщиках : DefaultType
    {
        public Данные_о_налогоплательщиках(Storage.Schema.SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // The node is kept in a field because CheckTaxPayerUniqueness reads it from there
            // rather than taking a parameter.
            this.dataTreeNode = dataTreeNode;
            var checkResults = base.Check(dataTreeNode);
            CheckTaxPayerUniqueness(checkResults);
            return checkResults;
        }

        private void CheckTaxPayerUniqueness(List<CheckResult> results)
        {
            foreach(var node in dataTreeNode.SelectNodeList("Данные_о_налогоплательщике"))
            {
                var personRootNode = node.GetSingleNode("ФизЛицо");
                var inn = personRootNode.GetSingleNode("ИННФЛ").Value;
                var okato = personRootNode.GetSingleNode("ОКАТО").Value;
                // Name parts are joined with single spaces, so an empty Отчество leaves a trailing
                // space in both the key and the message.
                var name = personRootNode.GetSingleNode("ФИО/Фамилия").Value + " " + personRootNode.GetSingleNode("ФИО/Имя").Value + " " + personRootNode.GetSingleNode("ФИО/Отчество").Value;
                var number = personRootNode.GetSingleNode("УдЛичн/СерНом").Value;

                if(!KeyIsUnique(GetKey(inn, okato, name, number)))
                {
                    results.Add(new CheckResult(GetErrorMessage(inn, okato, name, number), ErrorLevel.Error));
                }

                CheckPersonUniqueness(results, number, name, inn);
            }
        }

        private bool KeyIsUnique(string key)
        {
            // HashSet.Add returns false when the key is already present, so the second record with
            // a key is reported, and so is each later one.
            return keys.Add(key);
        }

        private static string GetErrorMessage(string inn, string okato, string name, string number)
        {
            return string.IsNullOrEmpty(inn) ? string.Format("В отчете присутствуют данные с совпадающими ФИО ({0}), серией паспорта({1}) и ОКАТО ({2})", name, number, okato) : string.Format("В отчете присутствуют данные с совпадающими ИНН ({0}) и ОКАТО ({1})", inn, okato);
        }

        /// <summary>
        /// With ИННФЛ filled, the key is ИННФЛ followed by ОКАТО. With ИННФЛ empty, it is the name,
        /// СерНом and ОКАТО run together with no separator. Example: ИННФЛ 7701 and ОКАТО 45 give
        /// 770145.
        /// </summary>
        private static string GetKey(string inn, string okato, string name, string passNumber)
        {
            return string.IsNullOrEmpty(inn) ? BuildKey(new[] {name, passNumber, okato}) : BuildKey(new[] {inn, okato});
        }

        private static string BuildKey(params string[] strings)
        {
            return string.Concat(strings);
        }

        /// <summary>
        /// The first record for a СерНом sets the reference value. Each later record is compared
        /// with that first one, not with the one before it, and each mismatch adds its own Error.
        /// Example: СерНом 1 first with "A B C, ИНН 10", then with "D E F, ИНН не указан", reports
        /// both texts.
        /// </summary>
        private void CheckPersonUniqueness(List<CheckResult> results, string passNumber, string name, string inn)
        {
            if(string.IsNullOrEmpty(passNumber))
                return;
            var value = GetValue(name, inn);
            if(!passNumbers.ContainsKey(passNumber))
            {
                passNumbers.Add(passNumber, value);
                return;
            }
            if(passNumbers[passNumber] == value)
                return;
            var message = string.Format("В отчете присутствуют данные по разным налогоплательщикам ({0} и {1}) с одинаковыми паспортными данными {2}", value, passNumbers[passNumber], passNumber);
            results.Add(new CheckResult(message, ErrorLevel.Error));
        }

        private static string GetValue(string name, string inn)
        {
            return name + ", ИНН " + (string.IsNullOrEmpty(inn) ? "не указан" : inn);
        }

        private DataTreeNode dataTreeNode;
        /// <summary>
        /// keys and passNumbers live as long as the instance and are filled by every Check call on
        /// it.
        /// </summary>
        private readonly HashSet<string> keys = new HashSet<string>();
        private readonly Dictionary<string, string> passNumbers = new Dictionary<string, string>();
    }
}
