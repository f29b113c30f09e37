/*
 * Provides helper functions over XPath navigators and slash-separated path strings. The static
 * helpers build and parse names and paths: '%' marks a typed name and '@' an attribute, and
 * ConstructName and SayType are each other's inverse. The instance side keeps one per-attribute
 * lookup table in indexes. CreateIndex fills it, and GetNodeByKey, GetIndexKeys and GetKeysSources
 * read it, so the "path" and "id" indexes must exist before GetKeysSources runs. PrepareKeys emits
 * key elements with path or root plus value attributes, the same attributes GetKeysSources reads
 * from its keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    public class Extensions
    {
        /// <summary>
        /// Owner document for the elements that the static PrepareKeys and PrepareSets create;
        /// CreateElement does not append them, so they stay detached and the document only serves
        /// as their factory.
        /// </summary>
        private static readonly XmlDocument doc = new XmlDocument();
        /// <summary>
        /// Compiled once and reused; matches every instance element at any depth below the context
        /// node.
        /// </summary>
        private static readonly XPathExpression instanceXpr = XPathExpression.Compile(".//instance");

        /// <summary>
        /// Maps an attribute name to a second map from that attribute's value to every element
        /// carrying it.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, XPathNavigator[]>> indexes
            = new Dictionary<string, Dictionary<string, XPathNavigator[]>>();

        /// <summary>
        /// Formats local time using the current culture.
        /// </summary>
        public static string GetDateTimeNow(string format)
        {
            return DateTime.Now.ToString(format);
        }

        public static string NewGuid()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Builds a new Regex on every call; an invalid pattern throws ArgumentException.
        /// </summary>
        public static bool RegExMatch(string str, string pattern)
        {
            return new Regex(pattern).IsMatch(str);
        }

        /// <summary>
        /// Groups each input node and all its descendant elements by the value of attribute
        /// keyName. GetAttribute returns "" when the attribute is missing, so every unattributed
        /// element is filed under the "" key. Returns an empty string; the useful result is the
        /// stored index.
        /// </summary>
        public object CreateIndex(string keyName, XPathNodeIterator input)
        {
            var bucket = new Dictionary<string, List<XPathNavigator>>();
            while (input.MoveNext())
            {
                // A null current node throws a bare Exception, which aborts the whole index build.
                var elements = input.Current?.Select("descendant-or-self::*");
                if (elements == null) throw new Exception();
                while (elements.MoveNext())
                {
                    var el = elements.Current;
                    var key = el?.GetAttribute(keyName, "") ?? "";
                    if (!bucket.TryGetValue(key, out var list))
                        bucket.Add(key, list = new List<XPathNavigator>());

                    // The iterator reuses its Current navigator as it moves, so a clone is stored
                    // to keep each element's position.
                    list.Add(el?.Clone());
                }
            }

            // Removing first lets the index for the same attribute be rebuilt; calling Add alone
            // would throw on the duplicate key.
            indexes.Remove(keyName);
            indexes.Add(
                keyName,
                bucket.ToDictionary(p => p.Key, p => p.Value.ToArray()));

            return "";
        }

        /// <summary>
        /// Precondition: CreateIndex must already have run for keyName, or the indexer throws
        /// KeyNotFoundException. An unknown key value yields an empty array, not null.
        /// </summary>
        public XPathNavigator[] GetNodeByKey(string keyName, string key)
        {
            if (!indexes[keyName].TryGetValue(key, out var result))
                return Array.Empty<XPathNavigator>();

            return result;
        }

        /// <summary>
        /// Keeps one detached set element per distinct local name, in first-seen order. For
        /// example, input a, b, a yields set name=a and set name=b. Each input is checked against
        /// all names kept so far.
        /// </summary>
        public XPathNavigator[] GetUniqueNamesElements(XPathNodeIterator input)
        {
            // Uses a fresh local document, which hides the shared static one.
            var doc = new XmlDocument();
            var names = new List<XPathNavigator>(input.Count);
            while (input.MoveNext())
            {
                // The test is an exact equality test, so "item" and "items" each get their own
                // element.
                if (!names.Any(x => x.GetAttribute("name", "") == input.Current.LocalName))
                {
                    var elementResult = doc.CreateElement("set");
                    elementResult.SetAttribute("name", input.Current.LocalName);
                    names.Add(elementResult.CreateNavigator());
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Emits one detached key element per distinct indexed value, including "" if unattributed
        /// elements were indexed. It has the same CreateIndex precondition as GetNodeByKey.
        /// </summary>
        public XPathNavigator[] GetIndexKeys(string keyName)
        {
            var idx = indexes[keyName].Keys;
            var result = new List<XPathNavigator>(idx.Count);
            var doc = new XmlDocument();
            foreach (var key in idx)
            {
                var setResult = doc.CreateElement("key");
                setResult.SetAttribute("key", key);
                result.Add(setResult.CreateNavigator());
            }

            return result.ToArray();
        }

        /// <summary>
        /// For "a/b/c", returns "c". With no slash, LastIndexOf gives -1 and the whole string comes
        /// back.
        /// </summary>
        public static string GetLastNodeName(string path)
        {
            var lastIndex = path.LastIndexOf('/');
            return path.Substring(lastIndex + 1);
        }

        /// <summary>
        /// For path "a/b/c" and name "c", checkedName is "/c", the tail matches, and "a/b" is
        /// returned. A path not ending in "/c" gives "". Math.Max keeps the tail index at 0 or
        /// above when the path is shorter than checkedName.
        /// </summary>
        public static string GetParentPath(string path, string name)
        {
            var checkedName = "/" + name;
            return path.Substring(Math.Max(0, path.Length - checkedName.Length)).Equals(checkedName)
                ? path.Substring(0, path.Length - checkedName.Length)
                : "";
        }

        /// <summary>
        /// Precondition: name is non-empty, or name[0] throws. A '%' name keeps the text from its
        /// last '$' on, '$' included, so "%x$y" becomes "$y"; such a name must contain '$'.
        /// </summary>
        public static string CleanName(string name)
        {
            switch (name[0])
            {
                case '%':
                    return name.Substring(name.LastIndexOf('$'));

                case '@':
                    return name.Substring(1);
                default:
                    return name;
            }
        }

        public static string ConstructName(string name, string type) =>
            name == null
                ? "%" + type
                : type == "attribute"
                    ? "@" + name
                    : name;

        public static string SayType(string name)
        {
            switch (name[0])
            {
                case '%':
                    return name.Substring(1);
                case '@':
                    return "attribute";
                default:
                    return "element";
            }
        }

        /// <summary>
        /// Compares segments from the left. "a/b/c" and "a/b/d" give "a/b". A leading slash makes
        /// the first segment empty, so "/a/b" and "/a/c" give "/a". Paths differing in their first
        /// segment give "".
        /// </summary>
        private static string GetCommonRootPath(string path1, string path2)
        {
            var array1 = path1.Split('/');
            var array2 = path2.Split('/');

            var i = 0;
            while (i < array1.Length && i < array2.Length && array1[i].Equals(array2[i]))
            {
                i++;
            }

            return i == 0 ? "" : string.Join("/", array1, 0, i);
        }

        /// <summary>
        /// Selects the ancestor-or-self elements of seekRoot whose path equals the common root of
        /// its own path and searchPath, and returns the id of the first one selected.
        /// </summary>
        public static string SaySeekIdForBubble(XPathNavigator seekRoot, string searchPath)
        {
            var commonRoot = GetCommonRootPath(seekRoot.GetAttribute("path", ""), searchPath);
            var idRoot = seekRoot.Select(XPathExpression.Compile("./ancestor-or-self::*[@path='" + commonRoot + "']"));
            idRoot.MoveNext();
            return idRoot.Current.GetAttribute("id", "");
        }

        /// <summary>
        /// An element named attribute with no text content falls back to its value attribute; any
        /// other node gives its string value.
        /// </summary>
        public static string GetNodeValue(XPathNavigator node)
        {
            if (node.LocalName == "attribute" && node.ToString() == string.Empty)
                return node.GetAttribute("value", "");

            return node.ToString();
        }

        /// <summary>
        /// Starts with all roots as candidates, and each key replaces the candidate list with
        /// matching elements found under the current candidates. A key with no mapping sources is
        /// skipped and does not narrow. Once a key matches nothing, the list is empty, and it stays
        /// empty or a later root key fails on an index lookup.
        /// </summary>
        public XPathNavigator[] GetKeysSources(string sourcePath, XPathNodeIterator keys,
            XPathNodeIterator roots, XPathNavigator mappingSet)
        {
            var resCollection = new List<XPathNavigator>();

            while (roots.MoveNext())
                resCollection.Add(roots.Current);

            while (keys.MoveNext())
            {
                var key = keys.Current;
                var path = key.GetAttribute("path", "");
                var value = key.GetAttribute("value", "");
                if (!string.IsNullOrEmpty(path))
                {
                    // With a sourcePath, only sources whose path equals it or is a slash-bounded
                    // prefix of it are kept. For sourcePath "a/b/c", @path "a/b" passes but "a/bc"
                    // does not.
                    var sources = string.IsNullOrEmpty(sourcePath)
                        ? mappingSet.Select("./keys/key[@path = '" + path + "']/source")
                        : mappingSet.Select("./keys/key[@path = '" + path + "']/source[" +
                                            "starts-with('" + sourcePath + "', concat(@path, '/')) or " +
                                            "('" + sourcePath + "' = @path)]");

                    if (sources.Count == 0)
                        continue;

                    var sourceRoots = new List<XPathNavigator>(resCollection.Capacity);

                    while (sources.MoveNext())
                    {
                        var source = sources.Current;
                        var sourcePath1 = source.GetAttribute("path", "");
                        // For source path "r/s" and name "f", this looks up "r/s/f" in the "path"
                        // index.
                        var fieldPath = sourcePath1 + "/" + source.GetAttribute("name", "");
                        var fieldValues = GetNodeByKey("path", fieldPath);

                        foreach (var fieldValue in fieldValues)
                        {
                            // Only fields whose value equals the key's value are considered.
                            if (GetNodeValue(fieldValue) != value)
                                continue;

                            // The first element this iterator yields is taken as the field's
                            // owning element, and its path must equal the source path.
                            var sourceRoot = fieldValue.SelectAncestors(XPathNodeType.Element, false);
                            sourceRoot.MoveNext();

                            if (sourceRoot.Current.GetAttribute("path", "") != sourcePath1)
                                continue;

                            var found = false;
                            foreach (var node in resCollection)
                            {
                                // Each candidate gets a clone, so every comparison walks the owner
                                // and the elements after it from the start, while sourceRoot stays
                                // on the owner.
                                var sourceRootClone = sourceRoot.Clone();
                                do
                                {
                                    if (sourceRootClone.Current.ComparePosition(node) == XmlNodeOrder.Same)
                                    {
                                        // The owning element is kept, not the candidate, so
                                        // candidates can move deeper with each key.
                                        sourceRoots.Add(sourceRoot.Current.Clone());
                                        found = true;
                                        break;
                                    }
                                } while (sourceRootClone.MoveNext());

                                if (found)
                                    break;
                            }
                        }
                    }

                    // Candidates become the matches of this key alone.
                    resCollection = sourceRoots;
                }
                else
                {
                    // A root key's value is an element id, as PrepareKeys writes it.
                    var rootPath = key.GetAttribute("root", "");
                    var sources = mappingSet.Select("./keys/key[@root = '" + rootPath + "']/source");
                    if (sources.Count == 0)
                        continue;

                    var sourceRoots = new List<XPathNavigator>(resCollection.Capacity);
                    // Requires the "id" index and at least one element with this id; otherwise the
                    // lookup or [0] throws.
                    var rootNode = GetNodeByKey("id", value)[0];
                    var rootNodePath = rootNode.GetAttribute("path", "");

                    while (sources.MoveNext())
                    {
                        var source = sources.Current;
                        var sourcePath1 = source.GetAttribute("path", "");

                        // Only sources whose path equals the root element's own path count.
                        if (rootNodePath != sourcePath1)
                            continue;

                        // matchSelf is true, so the root element is kept if it, or any ancestor,
                        // is a current candidate.
                        var possibleChildAncestors = rootNode
                            .SelectAncestors(XPathNodeType.Element, true);
                        var found = false;
                        while (!found && possibleChildAncestors.MoveNext())
                        {
                            if (resCollection.Any(resNode =>
                                possibleChildAncestors.Current.ComparePosition(resNode) == XmlNodeOrder.Same))
                            {
                                sourceRoots.Add(rootNode.Clone());
                                found = true;
                            }
                        }
                    }

                    resCollection = sourceRoots;
                }
            }

            return resCollection.ToArray();
        }

        /// <summary>
        /// Returns the given keys, then one new key per keyRoot. For a path key, sourceNode path
        /// "R/S", root "T" and path "T/F" give localPath "R/S/F". The value comes from the first
        /// descendant at that path. If there is none, the fallback uses inputWithPathsSet. There it
        /// finds the pivot-path element containing sourceNode's id, then its child at
        /// pivotPath/name. A root key takes sourceNode's id as its value.
        /// </summary>
        public static XPathNavigator[] PrepareKeys(XPathNavigator sourceNode, string targetPath,
            XPathNavigator[] keys, XPathNavigator[] keyRoots, XPathNavigator inputWithPathsSet)
        {
            var result = new List<XPathNavigator>(keys.Length * 2);
            result.AddRange(keys);

            foreach (var keyRoot in keyRoots)
            {
                var path = keyRoot.GetAttribute("path", "");
                var tagRoot = keyRoot.GetAttribute("root", "");

                string value;
                var keyElement = doc.CreateElement("key");
                if (path != string.Empty)
                {
                    var sourcePath = sourceNode.GetAttribute("path", "");
                    var localPath = sourcePath + path.Substring(tagRoot.Length);
                    var localFields = sourceNode.Select(".//*[@path = '" + localPath + "']");
                    if (localFields.Count != 0)
                    {
                        localFields.MoveNext();
                        value = GetNodeValue(localFields.Current);
                    }
                    else
                    {
                        // The pivot is the first source whose path is a proper slash-bounded
                        // prefix of sourceNode's path; if none exists, pivot is null and the next
                        // line throws.
                        var pivots = keyRoot
                            .Select("./source[" +
                                    "starts-with('" + sourcePath + "', concat(@path, '/'))]");
                        pivots.MoveNext();
                        var pivot = pivots.Current;
                        var pivotPath = pivot.GetAttribute("path", "");
                        var pivotParentPath = pivotPath + "/" + pivot.GetAttribute("name", "");

                        var localFields2 = inputWithPathsSet.Select(".//*[" +
                                                                    "(@path = '" + pivotPath + "') and " +
                                                                    "descendant-or-self::*[@id = '" +
                                                                    sourceNode.GetAttribute("id", "") + "']" +
                                                                    "]/*[" +
                                                                    "@path = '" + pivotParentPath + "']");
                        localFields2.MoveNext();
                        value = GetNodeValue(localFields2.Current);
                    }

                    // The three-argument overload sets the attribute in the empty namespace.
                    keyElement.SetAttribute("path", "", path);
                }
                else
                {
                    value = sourceNode.GetAttribute("id", "");
                    keyElement.SetAttribute("root", "", tagRoot);
                }

                keyElement.SetAttribute("value", "", value);

                result.Add(keyElement.CreateNavigator());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Keeps the first instance per distinct value attribute, in selection order; only
        /// allValues is read. Instances without a value all share the "" entry.
        /// </summary>
        public static XPathNavigator[] FindKeyValues(XPathNavigator key, XPathNavigator[] keys,
            XPathNavigator allValues)
        {
            var nodes = new Dictionary<string, XPathNavigator>();
            var instances = allValues.Select(instanceXpr);
            foreach (XPathNavigator instance in instances)
            {
                var value = instance.GetAttribute("value", "") ?? "";
                if (!nodes.ContainsKey(value))
                    nodes.Add(value, instance);
            }

            return nodes.Values.ToArray();
        }

        /// <summary>
        /// For each keyValue, produces one detached set per instance it contains, and each set
        /// holds a key child with the keyValue's path and the instance's value. A keyValue with two
        /// instances, v1 and v2, yields two sets.
        /// </summary>
        public static XPathNavigator[] PrepareSets(XPathNavigator[] keysValues)
        {
            var result = new List<XPathNavigator>();
            foreach (var keyValue in keysValues)
            {
                var path = keyValue.GetAttribute("path", "");
                var instances = keyValue.Select(instanceXpr);
                foreach (XPathNavigator instance in instances)
                {
                    var value = instance.GetAttribute("value", "");

                    var set = doc.CreateElement("set");
                    var keyElement = doc.CreateElement("key");
                    set.AppendChild(keyElement);
                    keyElement.SetAttribute("path", path);
                    keyElement.SetAttribute("value", value);

                    result.Add(set.CreateNavigator());
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads gID and DataSourceRequest from Grids and derives a table name from the text after
        /// the first lowercase "from"; the ordinal search is case-sensitive, so "FROM" yields "".
        /// For example, "select * from [dbo].[T] where x" goes to "[dbo].[T] where x", then
        /// "[dbo].[T", then "T". "select a from T1 t" gives "T1".
        /// </summary>
        public XPathNavigator[] CreateRegisteredDictionaries(string connectionString)
        {
            var result = new List<XPathNavigator>();
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                SqlCommand command = new SqlCommand("SELECT gID, DataSourceRequest FROM Grids", sqlConnection);
                SqlDataReader reader = command.ExecuteReader();

                var docA = new XmlDocument();
                while (reader.Read())
                {
                    // gID must read as an int; DBNull here throws InvalidCastException.
                    var gId = (int) reader[0];
                    var sqlRequest = reader[1] is DBNull
                        ? ""
                        : ((string) reader[1]).Trim();

                    var tableName = sqlRequest.IndexOf("from", StringComparison.Ordinal) != -1
                        ? sqlRequest.Substring(sqlRequest.IndexOf("from", StringComparison.Ordinal) + 4).Trim()
                        : "";

                    // With a bracket, the name is cut at "] " if present, otherwise at the last
                    // "]". Without one, it is cut at the first space.
                    if (tableName.IndexOf("]", StringComparison.Ordinal) != -1)
                    {
                        if (tableName.IndexOf("] ", StringComparison.Ordinal) != -1)
                        {
                            tableName = tableName.Substring(0, tableName.IndexOf("] ", StringComparison.Ordinal)).Trim();
                        }
                        else
                        {
                            tableName = tableName.Substring(0, tableName.LastIndexOf("]", StringComparison.Ordinal))
                                .Trim();
                        }
                    }
                    else if (tableName.IndexOf(" ", StringComparison.Ordinal) != -1)
                    {
                        tableName = tableName.Substring(0, tableName.IndexOf(" ", StringComparison.Ordinal)).Trim();
                    }

                    // Keeps only the text after the last "[", dropping any schema part.
                    if (tableName.IndexOf("[", StringComparison.Ordinal) != -1)
                    {
                        tableName = tableName.Substring(tableName.LastIndexOf("[", StringComparison.Ordinal) + 1)
                            .Trim();
                    }

                    if (tableName.IndexOf("]", StringComparison.Ordinal) != -1)
                    {
                        tableName = tableName.Substring(0, tableName.IndexOf("]", StringComparison.Ordinal)).Trim();
                    }

                    // Rows whose name ends up empty are skipped, so the result can hold fewer
                    // entries than the table has rows.
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        var dictionaryNodeA = docA.CreateElement("dictionary");
                        // Invariant culture keeps the id digits free of culture formatting.
                        dictionaryNodeA.SetAttribute("gId", gId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        dictionaryNodeA.SetAttribute("table", tableName);
                        result.Add(dictionaryNodeA.CreateNavigator());
                    }
                }

                reader.Close();
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reparses both inputs from their OuterXml: input into an XDocument and the structure into
        /// an XmlDocument. GetSortingContent's result is then wrapped by the LINQ to XML
        /// CreateNavigator extension.
        /// </summary>
        public static XPathNavigator GetNormalizeFormat3(XPathNavigator input, XPathNavigator structureFufXml)
        {
            var stucuteFuf = new XmlDocument();
            stucuteFuf.LoadXml(structureFufXml.OuterXml);

            return System.Xml.XPath.Extensions
                .CreateNavigator(NormalizeFormat3.GetSortingContent(
                    System.Xml.Linq.XDocument.Parse(input.OuterXml),
                    stucuteFuf));
        }
    }
}
