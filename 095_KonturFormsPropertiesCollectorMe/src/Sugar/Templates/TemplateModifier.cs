/*
 * Expands templates: from a templates element it reads every child into a name-keyed
 * TemplateDefinition, removes the block, then walks the whole document from the root and replaces
 * each template element with its definition's substituted content. It relies on
 * TemplateParametersModifier having already turned usage attributes into parameter elements.
 * Content that is inserted is walked again, so templates may use other templates, up to a global
 * limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Templates
{
    internal class TemplateModifier : IModifier
    {
        public void Modify(XElement root, XElement templates)
        {
            var nameToTemplate = CreateAllTemplates(templates);

            // Removing the declarations before the walk stops them, since they are also named
            // template, from being taken as usages.
            templates.Remove();

            SubstituteTemplates(root, nameToTemplate);
        }

        public bool IsSuitable(XElement element) =>
            element.Name.LocalName == "templates";

        /// <summary>
        /// Every child must be a template element with a name; a repeated name throws instead of
        /// replacing the earlier one.
        /// </summary>
        private static Dictionary<string, TemplateDefinition> CreateAllTemplates(XElement templates)
        {
            var result = new Dictionary<string, TemplateDefinition>();
            foreach (var element in templates.Elements())
            {
                var templateDefinition = TemplateDefinition.FromXElement(element);

                if (result.ContainsKey(templateDefinition.Name))
                    throw new InvalidOperationException($"Дублирование в объявлении 'template' с именем '{templateDefinition.Name}'");

                result.Add(templateDefinition.Name, templateDefinition);
            }

            return result;
        }

        private static void SubstituteTemplates(XElement root, Dictionary<string, TemplateDefinition> nameToTemplate)
        {
            // Depth-first walk with an explicit stack instead of recursion.
            var stack = new Stack<XElement>();
            stack.Push(root);

            var count = 0;
            while (stack.Count != 0)
            {
                var current = stack.Pop();

                if (current.Name.LocalName == "template")
                {
                    // Counts expansions across the whole document, so a template that keeps
                    // producing template elements stops with an error instead of looping; with the
                    // post-increment, the 10001st expansion throws.
                    if (count++ >= 10000)
                        throw new InvalidOperationException("Используется слишком большое количество элементов 'template', возможна рекурсия");

                    var usage = TemplateUsage.FromXElement(current);

                    if (!nameToTemplate.TryGetValue(usage.Name, out var template))
                        throw new InvalidOperationException($"Не объявлен 'template' с именем '{usage.Name}'");

                    var substitutions = template.Substitute(usage.Parameters).ToList();
                    // The old element is not pushed again; only the inserted elements are, so
                    // template usages inside the expansion are expanded too.
                    current.ReplaceWith(substitutions);

                    foreach (var node in substitutions.OfType<XElement>())
                        stack.Push(node);
                }
                else
                {
                    foreach (var element in current.Elements())
                        stack.Push(element);
                }
            }
        }
    }
}
