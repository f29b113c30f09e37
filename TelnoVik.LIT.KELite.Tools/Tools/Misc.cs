// Small namespaces of TelnoVik.LIT.KELite.Tools: event subscribers, marker attributes, exceptions, Russian word forms,
// type information, the PDF reader, warrants.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Tools.EventsNotifier
{
    /// <summary>Receives events of one type.</summary>
    public interface IEventSubscriber<TEvent>
    {
        void OnEvent(TEvent anEvent);
    }
}

namespace TelnoVik.LIT.KELite.Tools.InformationAttributes
{
    /// <summary>Marks a type whose instances do not change after construction.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class ImmutableAttribute : Attribute { }

    /// <summary>Marks a member that exists only for the forms designer.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class OnlyForDesignerAttribute : Attribute { }

    /// <summary>Marks a type whose instances may be used from several threads.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class InstanceIsThreadSafeAttribute : Attribute { }
}

namespace TelnoVik.LIT.KELite.Tools.Exceptions
{
    /// <summary>A field the object needs was not set.</summary>
    public class FieldIsNullException : InvalidOperationException
    {
        public FieldIsNullException(string fieldName) : base($"Field '{fieldName}' is null")
        {
            FieldName = fieldName;
        }

        public string FieldName { get; }
    }

    public class ArgumentNullOrWhitespaceException : ArgumentException
    {
        public ArgumentNullOrWhitespaceException(string paramName)
            : base("Value cannot be null, empty or white space.", paramName)
        {
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Text
{
    public interface IWordDecliner
    {
        /// <summary>The word with the ending that suits the number: ending1 (1, 21), ending2 (2-4), ending5 (5-20, 0).</summary>
        string GetSuitable(string stem, long count, string ending1, string ending2, string ending5);
    }

    public class WordDecliner : IWordDecliner
    {
        public string GetSuitable(string stem, long count, string ending1, string ending2, string ending5) =>
            TextHelper.GetSuitableWord(count, stem, ending1, ending2, ending5);
    }
}

namespace TelnoVik.LIT.KELite.Tools.Types
{
    public interface ITypeInformationProvider
    {
        /// <summary>"Name, version, location" of the assembly that holds the type.</summary>
        string GetAssemblyInformation(Type type);
    }

    public class TypeInformationProvider : ITypeInformationProvider
    {
        public string GetAssemblyInformation(Type type)
        {
            var assembly = type.Assembly;
            string location;
            try { location = assembly.Location; } catch (NotSupportedException) { location = ""; }
            return $"{assembly.GetName().Name}, {assembly.GetName().Version}, {location}";
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.PDF
{
    /// <summary>The PDF reader the program prints with: its program path.</summary>
    public interface IAcrobatReader
    {
        bool IsInstalled { get; }
        string ExecutablePath { get; }
    }

    /// <summary>
    /// Finds a PDF reader: Acrobat Reader on Windows (the path the setting gives, else the default one); here, on Linux,
    /// the first of the usual readers found on PATH.
    /// </summary>
    public class AcrobatReader : IAcrobatReader
    {
        private static readonly string[] linuxReaders = {"evince", "okular", "xpdf", "qpdfview", "atril", "mupdf"};

        public AcrobatReader(string configuredPath = null)
        {
            ExecutablePath = Find(configuredPath);
        }

        public bool IsInstalled => ExecutablePath != null;
        public string ExecutablePath { get; }

        private static string Find(string configuredPath)
        {
            if (!string.IsNullOrEmpty(configuredPath) && File.Exists(configuredPath)) return configuredPath;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                var candidate = Path.Combine(programFiles, "Adobe", "Acrobat Reader DC", "Reader", "AcroRd32.exe");
                return File.Exists(candidate) ? candidate : null;
            }
            var path = Environment.GetEnvironmentVariable("PATH") ?? "";
            return linuxReaders.SelectMany(r => path.Split(Path.PathSeparator).Select(d => Path.Combine(d, r))).FirstOrDefault(File.Exists);
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.Warrant
{
    public enum WarrantType
    {
        Undefined,
        [EnumDescription.EnumDescription("Доверенность")] Warrant,
        [EnumDescription.EnumDescription("Машиночитаемая доверенность")] MachineReadableWarrant
    }

    public interface IWarrantTypeDetector
    {
        bool CanDetectWarrantType(Stream content);
        WarrantType Detect(Stream content);
    }

    /// <summary>
    /// Tells a warrant by its XML: a machine-readable warrant (МЧД) has the root "Доверенность" with a "ВерсФорм"
    /// version attribute, an older one the root "Файл" with a "Документ" holding "Довер".
    /// </summary>
    public class WarrantTypeDetector : IWarrantTypeDetector
    {
        public bool CanDetectWarrantType(Stream content) => Detect(content) != WarrantType.Undefined;

        public WarrantType Detect(Stream content)
        {
            try
            {
                var document = new XmlDocument {XmlResolver = null};
                document.Load(content);
                var root = document.DocumentElement;
                if (root == null) return WarrantType.Undefined;
                if (root.LocalName == "Доверенность" && root.HasAttribute("ВерсФорм")) return WarrantType.MachineReadableWarrant;
                if (root.LocalName == "Файл" && root.SelectSingleNode("*[local-name()='Документ']/*[starts-with(local-name(),'Довер')]") != null) return WarrantType.Warrant;
                return WarrantType.Undefined;
            }
            catch (XmlException)
            {
                return WarrantType.Undefined;
            }
        }
    }

    /// <summary>The type of a warrant document.</summary>
    public static class WarrantTypeResolver
    {
        private static readonly WarrantTypeDetector detector = new WarrantTypeDetector();

        public static WarrantType GetWarrantType(IData data)
        {
            using (var stream = data.GetStream())
                return detector.Detect(stream);
        }

        /// <summary>The type of the file's warrant; Undefined when the file cannot be read.</summary>
        public static WarrantType GetWarrantTypeSafely(TelnoVik.LIT.Core.IFile file)
        {
            try
            {
                using (var stream = File.OpenRead(file.FullPath))
                    return detector.Detect(stream);
            }
            catch (IOException)
            {
                return WarrantType.Undefined;
            }
            catch (UnauthorizedAccessException)
            {
                return WarrantType.Undefined;
            }
        }
    }

    /// <summary>The XSLT that shows a warrant as an HTML page (windows-1251): every element with its attributes and text, nested.</summary>
    public static class WarrantXsltResourceProvider
    {
        private const string xslt = @"<?xml version=""1.0"" encoding=""utf-8""?>
<xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
  <xsl:output method=""html"" encoding=""windows-1251"" indent=""yes""/>
  <xsl:param name=""title""/>
  <xsl:template match=""/"">
    <html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=windows-1251""/><title><xsl:value-of select=""$title""/></title>
    <style>dl{margin-left:1.5em} dt{font-weight:bold} td{padding-right:1em}</style></head>
    <body><h2><xsl:value-of select=""$title""/></h2><xsl:apply-templates select=""*""/></body></html>
  </xsl:template>
  <xsl:template match=""*"">
    <dl><dt><xsl:value-of select=""local-name()""/></dt><dd>
      <xsl:if test=""@*""><table><xsl:for-each select=""@*""><tr><td><xsl:value-of select=""local-name()""/></td><td><xsl:value-of select="".""/></td></tr></xsl:for-each></table></xsl:if>
      <xsl:if test=""normalize-space(text())""><p><xsl:value-of select=""normalize-space(text())""/></p></xsl:if>
      <xsl:apply-templates select=""*""/>
    </dd></dl>
  </xsl:template>
</xsl:stylesheet>";

        public static string GetXslt(WarrantType warrantType) =>
            xslt.Replace("<xsl:param name=\"title\"/>", "<xsl:param name=\"title\">" + EnumDescription.EnumDescriptor.GetEnumDescription(warrantType) + "</xsl:param>");
    }

    public interface IXslTransformer
    {
        /// <summary>Transforms the XML with the XSLT; the arguments may be null.</summary>
        string Transform(IDataWithSize xml, string xslt, XsltArgumentList arguments);
    }

    public class XslTransformer : IXslTransformer
    {
        public string Transform(IDataWithSize xml, string xslt, XsltArgumentList arguments)
        {
            var transform = new XslCompiledTransform();
            using (var xsltReader = XmlReader.Create(new StringReader(xslt)))
                transform.Load(xsltReader);
            using (var input = xml.GetStream())
            using (var reader = XmlReader.Create(input))
            using (var output = new StringWriter())
            {
                transform.Transform(reader, arguments, output);
                return output.ToString();
            }
        }
    }
}
