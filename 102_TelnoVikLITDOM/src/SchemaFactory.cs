/*
 * Base for the per-assembly factories that SchemaStore finds by type name. The schema is parsed
 * from the embedded resource named "resource" in the concrete factory's assembly and cached after
 * the first load. The Calculator is the class named Calculator in the factory's namespace.
 * CanResolve stores the token list and settings in fields, then asks the overridable
 * CanResolveTokenBuffer, which reads tokens through GetTokenValue; the base accepts any list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public abstract class SchemaFactory
    {
        protected Settings settings;
        Schema schema;
        ITokenList tokenList;

        public SchemaFactory(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public virtual Schema CreateSchemaTree()
        {
            if (schema != null)
                return schema;
            var doc = new XmlDocument();
            doc.Load(GetType().Assembly.GetManifestResourceStream("resource"));
            schema = new Schema(doc.DocumentElement, Name);
            return schema;
        }

        public virtual Calculator CreateCalculator()
        {
            var type = GetType();
            // A factory of type X.Y.SchemaFactory creates X.Y.Calculator through its parameterless
            // constructor.
            return (Calculator)Activator.CreateInstance(type.Assembly.GetType(type.Namespace + ".Calculator"));
        }

        public virtual TypesBase CreateTypesBase()
        {
            return CreateSchemaTree().RootNode.GetSingleNode("types_base").Return(n => new TypesBase(n));
        }

        public bool CanResolve(ITokenList tokenList, Settings settings)
        {
            this.tokenList = tokenList;
            this.settings = settings;
            return CanResolveTokenBuffer();
        }

        protected string GetTokenValue(string tokenName)
        {
            return tokenList.GetTokenValue(tokenName);
        }

        protected virtual bool CanResolveTokenBuffer()
        {
            return true;
        }
    }
}
