/*
 * Factory contract that exposes a SchemaFactory, builds a type resolver from schema token nodes
 * and a TypesBase, and makes a scanner for a form element.
 */
using System.Collections.Generic;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public interface IScanerStatisticsFactory
    {
        SchemaFactory SchemaFactory { get; }

        StatisticsActivityTypeResolver CreateTypeResolver(IEnumerable<SchemaTreeNode> tokenNodesList, TypesBase typesBase);

        IScaner CreateSenderInfoScaner(XmlElement formElement);
    }
}
