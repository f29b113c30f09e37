/*
 * Describes how a conflict on one requisite is resolved: the requisite's name, a rule type and
 * string parameters. The three factories cover Merge, Retain and Replace. Only Merge fills the
 * parameters; the other two pass an empty dictionary. Json.NET is told that every property is
 * required.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    [JsonObject(ItemRequired = Required.Always)]
    public class ConflictRuleDescription
    {
        public ConflictRuleDescription(string requisiteName, ConflictRuleType ruleType, Dictionary<string, string> ruleParameters)
        {
            // A null, empty or whitespace name is rejected, and all three cases are reported as
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(requisiteName))
                throw new ArgumentNullException("requisiteName");
            if (ruleParameters == null)
                throw new ArgumentNullException("ruleParameters");

            RequisiteName = requisiteName;
            RuleType = ruleType;
            RuleParameters = ruleParameters;
        }

        /// <summary>
        /// Создаёт описание правила конфликта для слияния требований
        /// </summary>
        /// <param name="requisiteName">Имя требования</param>
        /// <param name="delimiters">Список символов-делиметров: например, "," или ", "</param>
        /// <param name="caseSensitive">Регистрозависимость сортировки по алфавиту</param>
        public static ConflictRuleDescription CreateForMerging(string requisiteName, string delimiters = ";", bool caseSensitive = false)
        {
            // Both values are stored as strings, and bool.ToString gives "True" or "False", so the
            // defaults yield delimiters ";" and caseSensitive "False".
            var parameters = new Dictionary<string, string>
                {
                    {"delimiters", delimiters},
                    {"caseSensitive", caseSensitive.ToString()}
                };
            return new ConflictRuleDescription(requisiteName, ConflictRuleType.Merge, parameters);
        }

        public static ConflictRuleDescription CreateForRetaining(string requisiteName)
        {
            return new ConflictRuleDescription(requisiteName, ConflictRuleType.Retain, new Dictionary<string, string>());
        }

        public static ConflictRuleDescription CreateForReplacing(string requisiteName)
        {
            return new ConflictRuleDescription(requisiteName, ConflictRuleType.Replace, new Dictionary<string, string>());
        }

        public string RequisiteName { get; private set; }
        public ConflictRuleType RuleType { get; private set; }
        /// <summary>
        /// The dictionary is kept by reference, so later changes the caller makes to it show
        /// through here.
        /// </summary>
        public Dictionary<string, string> RuleParameters { get; private set; }
    }
}
