/*
 * Builds a data tree for the "ИОН запрос" schema, read from an embedded resource, using an XML
 * node's req and field elements. AllformsData flattens those into one map keyed "name/row",
 * renaming names through the supplied dictionary. GetDataTree creates the root with СлЧаст and
 * ИнфЧаст subtrees and copies values into nodes whose path suffix is in the map. It then adds one
 * СвНал group per numbered КБК/ОКАТО row and keeps only the ТребУслуг branch chosen by ВидУсл.
 * Finally it removes empty choice alternatives and optional nodes left without values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class IONLoader
    {
        private readonly Schema formatSchema;
        private readonly AllformsData allformsData;

        [Obsolete("Используйте конструктор с Dictionary<string, string>")]
        public IONLoader(XmlElement formDataNode, Hashtable ioHashtable)
        {
            formatSchema = LoadSchemaFromResources();
            var dictionary = ioHashtable.Cast<DictionaryEntry>().ToDictionary(entry => (string) entry.Key, entry => (string) entry.Value);
            allformsData = new AllformsData(formDataNode.SelectNodes("//req"), formDataNode.SelectNodes("//field"), dictionary);
        }

        public IONLoader(XmlElement formDataNode, Dictionary<string, string> ioDictionary)
        {
            formatSchema = LoadSchemaFromResources();
            allformsData = new AllformsData(formDataNode.SelectNodes("//req"), formDataNode.SelectNodes("//field"), ioDictionary);
        }

        public DataTree GetDataTree(Settings settings)
        {
            var dataTree = new DataTree(formatSchema, settings);
            DataTreeNode root = dataTree.CreateRootNode();
            root.CreateSubtree("СлЧаст");
            root.CreateSubtree("ИнфЧаст");

            // Filling must come before cleanup, because cleanup decides by empty leaf values.
            FillDataTree(root);
            CleanUpDataTree(dataTree);
            return dataTree;
        }

        /// <summary>
        /// Maps a ВидУсл value to the ТребУслуг child that is kept. StringDictionary returns null
        /// for any other value, so then no child matches.
        /// </summary>
        private readonly StringDictionary требУслуг = new StringDictionary
            {
                {"1", "УслВыбПолУсл"},
                {"2", "УслФорВып"},
                {"3", "УслВыбДек"},
                {"4", "АктСверк"},
                {"5", "УслИспОбяз"}
            };

        private void FillDataTree(DataTreeNode rootNode)
        {
            RecursivelyFillNode(rootNode);
            FillСвНал(rootNode.GetSingleNode("ИнфЧаст"));
            FillТребУслуг(rootNode);
        }

        private void FillСвНал(DataTreeNode parentNode)
        {
            // Rows are numbered from 1, and the loop stops at the first row lacking both КБК and
            // ОКАТО. E.g. КБК/1, КБК/2 and ОКАТО/2 give two groups, the first with a null ОКАТО,
            // since StringDictionary returns null for a missing key.
            for(var i = 1 ; allformsData.ContainsKey("КБК", i) || allformsData.ContainsKey("ОКАТО", i) ; ++i)
            {
                var node = parentNode.CreateSubtree("СвНал");
                node.GetSingleNode("КБК").Value = allformsData.GetValue("КБК", i);
                node.GetSingleNode("ОКАТО").Value = allformsData.GetValue("ОКАТО", i);
            }
        }

        private void FillТребУслуг(DataTreeNode rootNode)
        {
            // Row-0 value of this code; null if the form lacks it.
            var costOrError = allformsData.GetValue("П000010000202");
            DataTreeNode costNode = null;
            var costTypeNumber = rootNode.GetSingleNode("ИнфЧаст/ВидУсл").Value;
            // Every child except the one named for the service type is removed. An unknown type
            // removes them all, and nothing is set.
            foreach (var node in rootNode.GetNodeList("ИнфЧаст/ТребУслуг/child::*"))
            {
                if(node.Name == требУслуг[costTypeNumber])
                    costNode = node;
                else
                    node.Remove();
            }

            // For type 5 the value goes into ПредстСпр, and the value "1" also drops АдрПрСпр.
            if((costTypeNumber == "5") && (costNode != null))
            {
                if(costOrError == "1")
                    costNode.GetSingleNode("АдрПрСпр").Remove();
                costNode = costNode.GetSingleNode("ПредстСпр");
            }

            if(costNode != null)
                costNode.Value = costOrError;
        }

        private void RecursivelyFillNode(DataTreeNode treeNode)
        {
            // A node with a value of its own is filled as a whole and its children are not
            // visited; otherwise the search goes down a level.
            var value = FindValue(treeNode);
            if(value == null)
            {
                foreach (var childNode in treeNode.GetNodeList("child::*"))
                {
                    RecursivelyFillNode(childNode);
                }
            }
            else
            {
                SetValue(treeNode, value);
            }
        }

        /// <summary>
        /// Tries ever longer path suffixes from this node up to the root, each with row 0, so the
        /// shortest match wins. For КБК under СвНал under ИнфЧаст it checks "КБК/0", then
        /// "СвНал/КБК/0", then "ИнфЧаст/СвНал/КБК/0", and so on.
        /// </summary>
        private string FindValue(DataTreeNode treeNode)
        {
            var nodeName = "";
            for(var node = treeNode ; node != null ; node = node.Parent)
            {
                nodeName = node.Name + nodeName;
                if(allformsData.ContainsKey(nodeName))
                    return allformsData.GetValue(nodeName);
                nodeName = "/" + nodeName;
            }
            return null;
        }

        private static void SetValue(DataTreeNode treeNode, string value)
        {
            // A value for a node with children is treated as a comma-separated list.
            if(treeNode.GetNodeList("child::*").Count > 0)
                SplitValue(treeNode, value);
            else
                treeNode.Value = value;
        }

        private static void SplitValue(DataTreeNode rootNode, string value)
        {
            var split = value.Split(',');
            var nodeList = rootNode.GetNodeList("child::*");
            // Parts go to children by position, and surplus parts or children are left alone; e.g.
            // "a,b,c" over two children sets "a" and "b".
            for(var i = 0 ; i < Math.Min(split.Length, nodeList.Count) ; ++i)
                nodeList[i].Value = split[i];
        }

        private static void CleanUpDataTree(DataTree dataTree)
        {
            foreach(var dataTreeNode in dataTree.RootNode.GetNodeList("//*"))
            {
                // Choice handling runs before the optional check, so an optional choice node is
                // judged after its empty alternatives are gone.
                if(dataTreeNode.CorrespondingSchemaTreeNode.TypeOfNode == "sys:choice")
                    CleanUpChoiceNode(dataTreeNode);

                if(dataTreeNode.CorrespondingSchemaTreeNode.Optional)
                    CleanUpOptionalNode(dataTreeNode);
            }
        }

        private static void CleanUpChoiceNode(DataTreeNode dataTreeNode)
        {
            // A child counts as empty when every leaf under it (or the child itself, if it has no
            // children) has a null or empty value.
            var removeList = dataTreeNode.GetNodeList("child::*").Where(n => n.GetNodeList("descendant-or-self::*[not(child::*)]").All(leaf => string.IsNullOrEmpty(leaf.Value)));
            foreach(var node in removeList)
                node.Remove();
        }

        private static void CleanUpOptionalNode(DataTreeNode dataTreeNode)
        {
            if(dataTreeNode.GetNodeList("descendant-or-self::*[not(child::*)]").All(leaf => string.IsNullOrEmpty(leaf.Value)))
                dataTreeNode.Remove();
        }

        private Schema LoadSchemaFromResources()
        {
            // GetManifestResourceStream returns null for an unknown name, which makes Load throw.
            using(Stream stream = GetType().Assembly.GetManifestResourceStream("TelnoVik.LIT.DOM.ion_format.xml"))
            {
                var document = new XmlDocument();
                document.Load(stream);
                return new Schema(document.DocumentElement, "ИОН запрос");
            }
        }

        /// <summary>
        /// StringDictionary keys are case-insensitive, and Add throws on a repeated key, so two
        /// entries with the same name and row fail construction.
        /// </summary>
        private class AllformsData
        {
            public AllformsData(XmlNodeList requisiteNodes, XmlNodeList activityNodes, Dictionary<string, string> ioHashtable)
            {
                data = new StringDictionary();
                foreach(XmlElement node in requisiteNodes)
                    AddRequisite(node.GetAttribute("name"), node.GetAttribute("value"), ioHashtable);
                foreach(XmlElement node in activityNodes)
                    AddActivity(node.GetAttribute("code"), node.GetAttribute("value"), ioHashtable);
            }

            public bool ContainsKey(string name)
            {
                return ContainsKey(name, 0);
            }

            public bool ContainsKey(string name, int row)
            {
                return data.ContainsKey(GetFullName(name, row.ToString()));
            }

            public string GetValue(string name)
            {
                return GetValue(name, 0);
            }

            public string GetValue(string name, int row)
            {
                return data[GetFullName(name, row.ToString())];
            }

            private void AddActivity(string code, string value, Dictionary<string, string> ioHashtable)
            {
                var path = code.Split('/');
                string name = path[0];
                if(ioHashtable.ContainsKey(name)) name = ioHashtable[name];
                // The page part is dropped: "X/1/3" is stored as "X/3" and a bare "X" as "X/0".
                // This is how FillСвНал finds rows by number.
                string row = (path.Length == 3) ? path[2] : "0";
                data.Add(GetFullName(name, row), value);
            }

            private void AddRequisite(string name, string value, Dictionary<string, string> ioHashtable)
            {
                // Requisites are always stored at row 0.
                if(ioHashtable.ContainsKey(name)) name = ioHashtable[name];
                data.Add(GetFullName(name, "0"), value);
            }

            private static string GetFullName(string name, string row)
            {
                return name + "/" + row;
            }

            private readonly StringDictionary data;
        }
    }
}
