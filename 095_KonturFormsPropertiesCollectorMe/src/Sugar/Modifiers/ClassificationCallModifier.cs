/*
 * Turns a classificationCall definition into one shared result variable and rewrites every call
 * element with the same name to read that variable. Modify reads the parameter list once to build
 * a method signature and the argument values, then detaches the definition. Only if matching calls
 * exist does it register a Result_ variable through ElementFactory. That variable's value is an
 * external call on a get of the class name over the classification plugin. Each call is then
 * replaced by the bare variable reference or by a get of its source over that reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

// ReSharper disable StringLiteralTypo

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class ClassificationCallModifier : IModifier
    {
        /// <summary>
        /// Assembly-qualified type name placed in the plugin element that is the innermost target
        /// of the generated call.
        /// </summary>
        private const string classificationTrashName =
            "Kontur.FormsClassification.Core.IClassificationSnapshot, Kontur.FormsClassification.Core";

        public void Modify(XElement root, XElement clCallElement)
        {
            var callName = clCallElement.Attribute("name").Value;

            var targetParameters = clCallElement.Elements();

            var commonSignature = new List<string>();
            var parametersValues = new List<XElement>();
            var hasOutParameters = false;

            // Each child is one parameter with a required clrType. An outName makes it an out
            // parameter, which adds 'out T name' to the signature but no value; otherwise its
            // single child element is the argument value. Example: System.String with a value,
            // then System.Int32 with outName n, gives 'System.String, out System.Int32 n' and one
            // value.
            foreach (var parameter in targetParameters)
            {
                var clrType = parameter.Attribute("clrType").Value;

                var outParamName = parameter.Attribute("outName")?.Value;
                var isOutParam = outParamName != null;

                hasOutParameters |= isOutParam;

                commonSignature.Add(isOutParam ? "out " + clrType + " " + outParamName : clrType);
                if (!isOutParam)
                {
                    parametersValues.Add(parameter.Elements().Single());
                }
            }

            // The definition is detached before the search, so it disappears even when no call
            // refers to it and nothing else is added.
            clCallElement.Remove();

            var calls = root.Descendants().Where(el =>
                el.Name.LocalName == "call" &&
                el.Attribute("name")?.Value == callName).ToList();

            if (!calls.Any())
                return;

            var resultVarName = "Result_" + callName;
            var callElement = CreateCallElement(callName, commonSignature, parametersValues);
            ElementFactory.AddVariable(root, resultVarName, callElement);

            foreach (var call in calls)
            {
                var sourceValue = GetSourceValue(call);
                var variableCall = new XElement("var",
                    new XAttribute("name", resultVarName));

                // A call that reads its whole result (source absent, @self or #self) uses the
                // variable directly, but only when there are no out parameters. Otherwise it is
                // wrapped in a get of its source, for example get source=@self around the
                // variable.
                call.ReplaceWith(sourceValue == "@self" && !hasOutParameters
                    ? (XNode) variableCall
                    : new XElement("get",
                        new XAttribute("source", sourceValue),
                        variableCall));
            }
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "classificationCall";
        }

        private static string GetSourceValue(XElement call)
        {
            var sourceValue = call.Attribute("source")?.Value ?? "@self";
            return sourceValue == "#self" ? "@self" : sourceValue;
        }

        private static XElement CreateCallElement(
            string callName,
            IEnumerable<string> signature,
            List<XElement> parametersValues)
        {
            // The name must contain a dot: the part before it names the source read from the
            // plugin, and the part after it names the method; further segments are ignored.
            // 'Forms.Check' with the signature above yields method 'Check(System.String, out
            // System.Int32 n)'.
            var callParts = callName.Split('.');
            var className = callParts[0];
            var classificationValue = ElementFactory.CreateGet(className, 
                new XElement("plugin", new XAttribute("name", classificationTrashName)));

            return ElementFactory.CreateCall(
                callParts[1] + "(" + string.Join(", ", signature) + ")",
                parametersValues.ToArray(), 
                classificationValue);
        }
    }
}
