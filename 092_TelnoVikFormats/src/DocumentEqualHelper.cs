/*
 * Compares a document built by the legacy formats with one built by flash, reading public
 * properties by reflection and tolerating known differences. The two runtime types must match
 * exactly. Per-type tables name properties that are skipped entirely, and properties where an
 * empty string and null or absent count as equal. Strings, and the names inside a TaxPayer, have
 * tabs and line breaks turned into spaces before comparison. A getter that throws on both sides
 * also counts as a match. AdditionalProperties and ReportingPeriod get their own rules; every
 * other property is compared through PropertyAccessResult equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Tools;
using TelnoVik.Formats.Fns;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Ion;
using TelnoVik.Formats.Stat;

namespace TelnoVik.Formats
{
    public static class DocumentEqualHelper
    {
        /// <summary>
        /// Returns false at the first property that differs. The AdditionalProperties check is
        /// one-directional: only legacy entries are checked against flash, so extra flash keys
        /// never cause a mismatch.
        /// </summary>
        public static bool FuzzyEqual(IDocument legacyDocument, IDocument flashDocument)
        {
            var firstType = legacyDocument.GetType();
            var secondType = flashDocument.GetType();
            if (firstType != secondType)
                return false;

            var globalIgnoredProperties = GetIgnoredProperties(firstType);
            var ignoredPropertiesEmptyNull = GetEmptyNullTolerantProperties(firstType);

            var properties = secondType.GetProperties();
            foreach (var property in properties.Where(p => !globalIgnoredProperties.Contains(p.Name)))
            {
                if (property.Name == "AdditionalProperties")
                {
                    // Flash entries are indexed by key; when a key is duplicated, the first
                    // occurrence wins.
                    var flashAdditional = new Dictionary<string, string>();
                    foreach (var keyValue in flashDocument.AdditionalProperties ?? new List<PropEntry>())
                    {
                        if (!flashAdditional.ContainsKey(keyValue.Key))
                            flashAdditional.Add(keyValue.Key, keyValue.Value);
                    }
                    // Only legacy values pass through Replace. Each legacy entry must meet one of
                    // these conditions: its key is ignored; or flash has an equal value; or the
                    // key is empty-null tolerant and either legacy is null or "" with the key
                    // absent in flash, or legacy is "" while flash holds null. For example, a
                    // tolerant "Okpo" with legacy "" and no flash entry passes, while legacy "123"
                    // with no flash entry fails.
                    var legacyAdditional = legacyDocument.AdditionalProperties?.Select(x => new PropEntry(x.Key, Replace(x.Value))) ?? new List<PropEntry>();
                    if (legacyAdditional.All(p => globalIgnoredProperties.Contains(p.Key) ||
                                                  flashAdditional.ContainsKey(p.Key) && flashAdditional[p.Key] == p.Value ||
                                                  ignoredPropertiesEmptyNull.Contains(p.Key) && (!flashAdditional.ContainsKey(p.Key) && p.Value == null || !flashAdditional.ContainsKey(p.Key) && p.Value == "" || flashAdditional.ContainsKey(p.Key) && flashAdditional[p.Key] == null && p.Value == "")))
                        continue;
                    return false;
                }
                // FnsDocument lists ReportingPeriod as ignored, so this branch runs only for other
                // document types. The two direct GetValue reads, unlike AccessProperty, let a
                // getter exception propagate out of FuzzyEqual. The cast to DatePeriod expects the
                // flash value to be that type.
                if (property.Name == "ReportingPeriod")
                {
                    // раньше ReportingPeriod возвращался дейтпериод из ReportingPeriodBegin и ReportingPeriodEnd
                    // и если плашка не бралась из файла, то в одном случае ReportingPeriod возвращался null, а во втором - дейтпериод со значениями по умолчанию
                    // принимаем оба варианта корректными
                    var legacyReportingPeriod = property.GetValue(legacyDocument);
                    var flashReportingPeriod = property.GetValue(flashDocument);
                    var legacyResult = AccessProperty(legacyDocument, property);
                    var flashResult = AccessProperty(flashDocument, property);
                    // A missing flash period with a present legacy period always fails. A missing
                    // legacy period is accepted when the flash period is also missing or has both
                    // Begin and End at DateTime.MinValue.
                    if (flashReportingPeriod == null && legacyReportingPeriod != null)
                        return false;
                    if (legacyReportingPeriod == null && flashReportingPeriod == null ||
                        (legacyReportingPeriod == null
                         && ((DatePeriod)flashReportingPeriod).Begin == DateTime.MinValue
                         && ((DatePeriod)flashReportingPeriod).End == DateTime.MinValue) ||
                        legacyResult.Equals(flashResult))
                        continue;
                    return false;
                }
                var legacyPropertyAccessResult = AccessProperty(legacyDocument, property);
                var flashPropertyAccessResult = AccessProperty(flashDocument, property);
                // Static object.Equals dispatches to PropertyAccessResult.Equals. Two results
                // match when both getters threw, or when neither threw and the values are equal by
                // their own Equals.
                if (!Equals(legacyPropertyAccessResult, flashPropertyAccessResult))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Types without an entry get a fresh empty set. Types with an entry get the shared static
        /// set itself, which callers only read.
        /// </summary>
        private static HashSet<string> GetIgnoredProperties(Type docType)
        {
            if (!ignoredProperties.ContainsKey(docType))
                return new HashSet<string>();
            return ignoredProperties[docType];
        }

        private static HashSet<string> GetEmptyNullTolerantProperties(Type docType)
        {
            if (!emptyNullTolerantProperties.ContainsKey(docType))
                return new HashSet<string>();
            return emptyNullTolerantProperties[docType];
        }

        /// <summary>
        /// Из-за различий в реализации старых форматов у разных документов в случае, когда в документе нет значения
        /// у одного документа свойства выдают null, у другого выдается exception.
        /// Эти случаи также поглащаются и считается, что проперти эквиваленты.
        /// </summary>
        private static PropertyAccessResult AccessProperty(IDocument document, System.Reflection.PropertyInfo propertyInfo)
        {
            try
            {
                var value = propertyInfo.GetValue(document);

                // Замена всех возможных сепараторов строк на пробелы
                if (value is string stringValue)
                    value = Replace(stringValue);
                // The TaxPayer is rebuilt with normalized FullName and Fio while Inn and Kpp are
                // kept unchanged. The comparison then relies on TaxPayer's own Equals.
                var taxPayer = value as TaxPayer;
                if (taxPayer != null)
                    value = new TaxPayer(Replace(taxPayer.FullName), taxPayer.Inn, taxPayer.Kpp, Replace(taxPayer.Fio));

                return new PropertyAccessResult(false, value);
            }
            catch
            {
                // Any exception collapses to the same result with a null value, so two throwing
                // getters compare equal whatever they threw.
                return new PropertyAccessResult(true, null);
            }
        }

        /// <summary>
        /// Each tab, each CR-LF or LF-CR pair, and each lone CR or LF becomes one space, and null
        /// stays null. The pair that appears first is replaced first, so an overlapping run such as
        /// "\r\n\r" is split at its leading pair. For example, "x\r\ny" gives "x y", while "x\n\ny"
        /// gives "x  y" with two spaces.
        /// </summary>
        private static string Replace(string value)
        {
            if (value?.IndexOf("\n\r") < value?.IndexOf("\r\n"))
                return value?.Replace("\t", " ").Replace("\n\r", " ").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
            return value?.Replace("\t", " ").Replace("\r\n", " ").Replace("\n\r", " ").Replace("\n", " ").Replace("\r", " ");
        }

        /// <summary>
        /// Pairs whether the getter threw with the value it returned, giving value equality.
        /// GetHashCode mixes the same two fields, so it stays consistent with Equals.
        /// </summary>
        private class PropertyAccessResult : IEquatable<PropertyAccessResult>
        {
            public PropertyAccessResult(bool wasException, object value)
            {
                WasException = wasException;
                Value = value;
            }

            public bool WasException { get; }
            public object Value { get; }

            public bool Equals(PropertyAccessResult other)
            {
                if (other == null)
                    return false;
                if (ReferenceEquals(this, other))
                    return true;
                return WasException == other.WasException && Equals(Value, other.Value);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                if (ReferenceEquals(this, obj))
                    return true;
                if (obj.GetType() != GetType())
                    return false;
                return Equals((PropertyAccessResult)obj);
            }

            public override int GetHashCode()
            {
                return (WasException.GetHashCode() * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        // Свойства отдельных документов, значение которых не определяется на плашке или важно для
        // функционирования прототипа (и в реальной реализации будут выдаваться правильные значения)
        private static readonly Dictionary<Type, HashSet<string>> ignoredProperties = new Dictionary<Type, HashSet<string>>
            {
                {
                    typeof(FssDocument), new HashSet<string>
                        {
                            "PeriodCode",
                            "FileName",
                        }
                },
                {
                    typeof(StatDocument), new HashSet<string>
                        {
                            "FileName",
                        }
                },
                {
                    typeof(FnsDocument), new HashSet<string>
                        {
                            "ReportingPeriodCode",
                            "svPredstRukFio",
                            "ReportingPeriod",
                            "IsLikvidation",
                            "ReportingYear",
                        }
                },
                {
                    typeof(IonDocument), new HashSet<string>
                        {
                            "ReportingPeriodCode",
                        }
                }
            };

        // Свойства, значение которых не определяется внутри старых форматов
        private static readonly Dictionary<Type, HashSet<string>> emptyNullTolerantProperties = new Dictionary<Type, HashSet<string>>
            {
                {
                    typeof(FnsDocument), new HashSet<string>
                        {
                            "BossName",
                            "FioPodp", // можно вывести из DocSign
                            "FilenameAZ",
                            "FilenamePZ",
                            "FilenameZSHP",
                            "Okpo",
                        }
                },
            };
    }
}
