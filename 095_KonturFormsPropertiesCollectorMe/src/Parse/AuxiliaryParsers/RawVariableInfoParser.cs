/*
 * Turns a variable XML element into raw variable descriptions. Parse checks the element, joins its
 * match and select attributes into one path, and hands that path to the injected processor. It
 * returns the processor's raw variable list with an entry for the element itself appended last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class RawVariableInfoParser : IRawVariableInfoParser
    {
        public RawVariableInfoParser(IAntlrProcessor antlrProcessor)
        {
            this.antlrProcessor = antlrProcessor;
        }

        public List<IRawVariableInfo> Parse(XElement element, List<(string, string)> aggrFuncs)
        {
            // IsSuitable checks neither name nor select. A missing name is therefore caught by the
            // next check, while a missing select goes to FlashPath.Combine as null.
            if(!IsSuitable(element))
                throw new System.InvalidOperationException("Для описания сырых данных из xml у элемента 'variable' должен быть атрибут 'name', 'match' и 'select' и не должно быть детей");
            var name = element.Attribute("name")?.Value;
            if(name == null)
                throw new System.InvalidOperationException("У элемента 'variable' должен быть атрибут 'name'");
            var match = element.Attribute("match").Value;
            var select = element.Attribute("select")?.Value;
            var path = FlashPath.Combine(match, select);
            var pathContainer = antlrProcessor.Process(path);
            var infos = pathContainer.RawVariableInfos;
            var funcs = match.Contains("*") ? aggrFuncs : new List<(string, string)>();
            // The element's own entry uses the processed path, filter map and function calls from
            // the same processor result. It is added to that result's list, not to a new one.
            infos.Add(new RawVariableInfo(
                          name,
                          pathContainer.Path,
                          pathContainer.PathPrefixToFilterInfo,
                          false,
                          funcs,
                          null,
                          pathContainer.FunctionCallInfos
                          ));
            return infos;
        }

        /// <summary>
        /// Requires the local name "variable", a match attribute and no child elements. Text
        /// content and other attributes are allowed.
        /// </summary>
        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "variable" && element.Attribute("match") != null && !element.HasElements;
        }

        private readonly IAntlrProcessor antlrProcessor;
    }
}
