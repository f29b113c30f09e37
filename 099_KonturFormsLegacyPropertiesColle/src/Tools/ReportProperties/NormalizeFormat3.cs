/*
 * Reorders a flat, line-based document (child elements of "file") into the field order that a
 * structure description prescribes. GetBlocks splits the input elements into requisites and blocks
 * of field elements. Each block is tagged with identifiers looked up in the structure.
 * SortedBlocks groups the blocks into containers per identifier and orders them by the structure.
 * SortedFields then emits each block's fields in the structure's attribute order. NormalizeBlocks
 * assembles the result as requisites first, then the sorted fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    public static class NormalizeFormat3
    {
        public static XDocument GetSortingContent(XDocument inputContent, XmlDocument structureFufXml)
        {
            List<XElement> requisites;
            List<BlockDataTxtFuf> blocks;
            // The input is reparsed from its text, so the elements collected and later placed in
            // the result belong to a fresh tree rather than to inputContent. The structure is
            // loaded separately for block lookup and for ordering.
            GetBlocks(XDocument.Parse(inputContent.ToString()), XDocument.Load(structureFufXml.CreateNavigator().ReadSubtree()), out requisites, out blocks);
            return NormalizeBlocks(blocks, requisites, XDocument.Load(structureFufXml.CreateNavigator().ReadSubtree()));
        }

        private static void GetBlocks(XNode linearForm, XNode structureFufXml, out List<XElement> reqs, out List<BlockDataTxtFuf> blocks)
        {
            blocks = new List<BlockDataTxtFuf>();
            reqs = new List<XElement>();
            var currentBlock = new List<XElement>();
            // A field lexeme is the fixed leading character followed by exactly twelve digits. Any
            // other element that is not an "ending" element counts as a requisite.
            var fieldRegex = new Regex("^Ï\\d{12}$");
            var index = 0;
            var elements = linearForm.XPathSelectElements("/file/*").ToList();
            var count = elements.Count;
            foreach (var element in elements)
            {
                index++;
                // Elements without a lexeme attribute, such as the "ending" elements
                // TransformTxtToXml produces, fall back to their value attribute.
                var lexeme = element.Attribute("lexeme") != null ? element.Attribute("lexeme").Value : element.Attribute("value").Value;
                if (fieldRegex.IsMatch(lexeme))
                    currentBlock.Add(element);
                else if (element.Name != "ending")
                    reqs.Add(element);
                // A block closes at a "###" marker or at the last element, so trailing fields with
                // no marker still form a block. For example, lexemes A, F1, F2, ###, F3 give
                // blocks [F1, F2] and [F3] and requisites [A]; "@@@" and "===" close nothing.
                if (lexeme == "###" || index == count)
                {
                    if (currentBlock.Any())
                    {
                        // The block is described by its first field. It is a key block when the
                        // structure element owning that attribute has no "multiple" attribute. The
                        // identifier is the path of that element's parent, and the inner
                        // identifier is the path of the first child element selected under that
                        // parent.
                        var firstLexeme = currentBlock.First().Attribute("lexeme").Value;
                        var keyBlock = structureFufXml.XPathSelectElement("//element[attribute/@name = '" + firstLexeme + "']").Attribute("multiple") == null;
                        var identifier = structureFufXml.XPathSelectElement("//element[element/attribute/@name = '" + firstLexeme + "']").Attribute("path").Value;
                        var innerIdentifier = structureFufXml.XPathSelectElement("//element[element/attribute/@name = '" + firstLexeme + "']/element").Attribute("path").Value;
                        blocks.Add(new BlockDataTxtFuf(currentBlock, keyBlock, identifier, innerIdentifier));
                        // Clearing is possible because the BlockDataTxtFuf constructor copies the
                        // list.
                        currentBlock.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// When there are neither requisites nor fields, the file gets a single empty "node"
        /// element instead of no children.
        /// </summary>
        private static XDocument NormalizeBlocks(List<BlockDataTxtFuf> blocks, List<XElement> requsitiesBlock, XNode structureFufXml)
        {
            var emptyContent = new List<XElement> { new XElement("node") };
            var sortedFields = SortedFields(SortedBlocks(blocks, structureFufXml), structureFufXml);
            if (!requsitiesBlock.Any() && !sortedFields.Any())
                return new XDocument(new XElement("file", emptyContent));
            return new XDocument(new XElement("file", requsitiesBlock, sortedFields));
        }

        /// <summary>
        /// orderBlocks lists, in document order, each structure element under the named root that
        /// has attribute-bearing children, together with the paths of its children. Blocks sharing
        /// an identifier collect in one open container. A repeated key block closes that container
        /// into temporaryStorage and opens a new one.
        /// </summary>
        private static IEnumerable<ContainerWithBlocks> SortedBlocks(List<BlockDataTxtFuf> blocks, XNode structureFufXml)
        {
            var orderBlocks = new List<KeyValuePair<string, List<string>>>();
            foreach (var element in structureFufXml.XPathSelectElements("//element[@name = 'Äîêóìåíò']//element[element/attribute]"))
            {
                var path = element.Attribute("path").Value;
                var innerPaths = element.Elements().Select(e => e.Attribute("path").Value).ToList();
                orderBlocks.Add(new KeyValuePair<string, List<string>>(path, innerPaths));
            }

            var temporaryStorage = new List<ContainerWithBlocks>();
            var containers = new List<ContainerWithBlocks>();
            var index = 0;
            foreach (var block in blocks)
            {
                index++;
                var blockIdentifier = block.Identifier;
                var container = containers.SingleOrDefault(b => b.ContainerIdentifier == blockIdentifier);
                if (container == null)
                {
                    containers.Add(new ContainerWithBlocks(new List<BlockDataTxtFuf> { block }, blockIdentifier));
                }
                else if (block.KeyBlock)
                {
                    // Example for one identifier, blocks K1, N1, K2: K1 opens a container and N1
                    // joins it. K2 then stores [K1, N1] and opens [K2]. Closed containers only put
                    // the key block first; other blocks keep their arrival order.
                    if (container.BlocksDataTxtFuf.Any(b => b.KeyBlock))
                    {
                        var completedBlocks = new List<BlockDataTxtFuf> { container.BlocksDataTxtFuf.SingleOrDefault(b => b.KeyBlock) };
                        completedBlocks.AddRange(container.BlocksDataTxtFuf.Where(b => !b.KeyBlock));
                        temporaryStorage.Add(new ContainerWithBlocks(completedBlocks, blockIdentifier));
                        containers.Remove(container);
                        containers.Add(new ContainerWithBlocks(new List<BlockDataTxtFuf> { block }, blockIdentifier));
                    }
                    else
                    {
                        container.BlocksDataTxtFuf.Add(block);
                    }
                }
                else
                {
                    container.BlocksDataTxtFuf.Add(block);
                }

                // Open containers are flushed only after the last block, so an empty block list
                // yields no containers.
                if (index == blocks.Count)
                {
                    foreach (var openContainer in containers)
                    {
                        var sortedBlocks = new List<BlockDataTxtFuf>();
                        var globalIdentifier = openContainer.ContainerIdentifier;
                        // Blocks in an open container are arranged by their inner identifier in
                        // the structure's child order. A block whose inner identifier is not
                        // listed for its container is left out.
                        foreach (var innerIdentifier in orderBlocks.Where(b => b.Key == globalIdentifier).SelectMany(orderBlock => orderBlock.Value))
                            sortedBlocks.AddRange(openContainer.BlocksDataTxtFuf.Where(b => b.InnerIdentifier == innerIdentifier));
                        temporaryStorage.Add(new ContainerWithBlocks(sortedBlocks, openContainer.ContainerIdentifier));
                    }
                    containers.Clear();
                }
            }
            // The final order follows each identifier's position in orderBlocks. Containers with
            // the same identifier keep the order they were stored in.
            return orderBlocks.SelectMany(id => temporaryStorage.Where(c => c.ContainerIdentifier == id.Key)).ToList();
        }

        /// <summary>
        /// Works per container in two passes. First it gathers fields whose lexeme is not among the
        /// attributes of their block's structure element. Then it walks each block's expected
        /// attributes in structure order, taking the block's own field or else a gathered field
        /// from the same container. Fields that find no slot are dropped.
        /// </summary>
        private static List<XElement> SortedFields(IEnumerable<ContainerWithBlocks> containersWithSortedBlocks, XNode structureFufXml)
        {
            var sortedFields = new List<XElement>();
            foreach (var container in containersWithSortedBlocks)
            {
                var misplacedFields = new List<XElement>();
                foreach (var block in container.BlocksDataTxtFuf)
                {
                    var firstLexeme = block.FieldsInBlock.First().Attribute("lexeme").Value;
                    var allEtalonFields = structureFufXml.XPathSelectElements("//element[attribute/@name = '" + firstLexeme + "']/attribute").Select(e => e.Attribute("name").Value).ToList();
                    misplacedFields.AddRange(block.FieldsInBlock.Where(elementInBlock => !allEtalonFields.Contains(elementInBlock.Attribute("lexeme").Value)));
                }
                foreach (var block in container.BlocksDataTxtFuf)
                {
                    var firstLexeme = block.FieldsInBlock.First().Attribute("lexeme").Value;
                    var etalonFields = structureFufXml.XPathSelectElements("//element[attribute/@name = '" + firstLexeme + "']/attribute").Select(e => e.Attribute("name").Value).ToList();
                    foreach (var etalonField in etalonFields)
                    {
                        // Only the first field with a given lexeme is taken, so a duplicate within
                        // a block is dropped.
                        var field = block.FieldsInBlock.FirstOrDefault(e => e.Attribute("lexeme").Value == etalonField);
                        if (field != null)
                        {
                            sortedFields.Add(field);
                        }
                        else if (misplacedFields.Select(e => e.Attribute("lexeme").Value).Contains(etalonField))
                        {
                            var misplacedField = misplacedFields.FirstOrDefault(e => e.Attribute("lexeme").Value == etalonField);
                            sortedFields.Add(misplacedField);
                            // Removing the used field lets each misplaced field fill only one
                            // slot, in the first block that expects it.
                            misplacedFields.Remove(misplacedField);
                        }
                    }
                }
            }
            return sortedFields;
        }

        /// <summary>
        /// Holds one block's field elements with its key flag and its container and inner
        /// identifiers.
        /// </summary>
        private class BlockDataTxtFuf
        {
            public BlockDataTxtFuf(IEnumerable<XElement> fieldsInBlock, bool keyBlock, string identifier, string innerIdentifier)
            {
                InnerIdentifier = innerIdentifier;
                FieldsInBlock = new List<XElement>(fieldsInBlock);
                KeyBlock = keyBlock;
                Identifier = identifier;
            }

            public string InnerIdentifier { get; }
            public List<XElement> FieldsInBlock { get; }
            public bool KeyBlock { get; }
            public string Identifier { get; }
        }

        /// <summary>
        /// Keeps the block list by reference, so the Add calls in SortedBlocks grow the container
        /// in place.
        /// </summary>
        private class ContainerWithBlocks
        {
            public ContainerWithBlocks(List<BlockDataTxtFuf> blocksDataTxtFuf, string containerIdentifier)
            {
                BlocksDataTxtFuf = blocksDataTxtFuf;
                ContainerIdentifier = containerIdentifier;
            }

            public List<BlockDataTxtFuf> BlocksDataTxtFuf { get; }
            public string ContainerIdentifier { get; }
        }
    }
}
