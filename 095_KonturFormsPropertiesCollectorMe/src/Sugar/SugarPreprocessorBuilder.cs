/*
 * Provides sugar preprocessors built from a fixed, ordered modifier list, optionally extended with
 * inner-path support.
 */
using System.Collections.Generic;
using System.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers;
using Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Templates;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar
{
    internal static class SugarPreprocessorBuilder
    {
        /// <summary>
        /// Order matters because the modifiers run in sequence: template attributes become
        /// parameter elements before TemplateModifier expands the templates, so the later modifiers
        /// also rewrite elements that templates produce. A single static array is shared by every
        /// preprocessor built here.
        /// </summary>
        private static IList<IModifier> DefaultModifiers { get; } = new IModifier[]
        {
            // Render template substitution
            new TemplateParametersModifier(),
            new TemplateModifier(),

            new RawPropertyModifier(),
            new OverrideModifier(),
            new FunctionCallModifier(),
            new ClassifyPropertyModifier(),
            new ClassificationCallModifier(),
            new RegexCallModifier(),
            new CallModifier(),
            new MatchModifier(),
            new GetModifier(),
            new RawVarModifier(),
            new ScenarioModifier()
        };

        public static SugarPreprocessor Build() =>
            new SugarPreprocessor(DefaultModifiers);

        /// <summary>
        /// The extra modifiers are appended after the defaults and so run on fully rewritten
        /// output; with multipleRoot, MultipleRootModifer runs after InnerPathSupportModifier.
        /// </summary>
        public static SugarPreprocessor BuildWithSupportInnerPath(bool multipleRoot = false)
        {
            var defaultModifiers = DefaultModifiers;
            var innerPathSupportModifer = new InnerPathSupportModifier();
            var innerPathSupportModifers = multipleRoot
                ? new IModifier[] { innerPathSupportModifer, new MultipleRootModifer() }
                : new IModifier[] { innerPathSupportModifer };
            var additionalModifiers = innerPathSupportModifers.ToList();

            // Concat produces a new array, so the shared default array is not changed.
            var modifiers = defaultModifiers.Concat(additionalModifiers).ToArray();
            return new SugarPreprocessor(modifiers);
        }
    }
}
