/*
 * Round-trips PFR and Stat documents through their serializers to XML and back. It checks that SFR
 * documents built from equal properties compare and hash alike. It also checks that IdFile splits
 * a file identifier into its parts and writes it back unchanged.
 */
using System;
using System.Collections.Generic;
using TelnoVik.Formats;
using TelnoVik.Formats.Fns.Tools;
using TelnoVik.Formats.Pfr;
using TelnoVik.Formats.Serialization;
using TelnoVik.Formats.Sfr;
using TelnoVik.Formats.Stat;
using Xunit;

namespace Tests.TelnoVikFormats
{
    public class DocumentSerializationTests
    {
        [Fact]
        public void PfrDocument_SerializedAndReadBack_IsTheSameDocument()
        {
            // Gfv is passed only as a property entry; the read-back document is expected to expose
            // it as the number 1100101.
            var document = new PfrDocument(
                "PFR-700-Y-2014-ORG-087-101-000001-DCK-00001-DPT-000000-DCK-00000.XML", "РСВ-1", 1,
                new DatePeriod(new DateTime(2014, 1, 1), new DateTime(2014, 6, 30)), "087-101-000001", "0", "Исходная",
                new[] { new PropEntry("Gfv", "1100101"), new PropEntry("CorrectionNumber", "0") },
                0, "ООО Ромашка", "7701234567", "770101001");
            var serializer = new PfrDocumentSerializer();

            var xml = serializer.Serialize(document);
            var readBack = serializer.Deserialize(xml);

            // The serializer writes pfrDocument as the root element, and the read-back document
            // must compare equal to the original.
            Assert.Equal("pfrDocument", xml.DocumentElement.Name);
            Assert.Equal(document, readBack);
            Assert.Equal(1100101, readBack.Gfv);
        }

        [Fact]
        public void StatBunch_KeepsItsReportTypeThroughSerialization()
        {
            // The document is built with StatDocumentType.Type3, and the read-back one is expected
            // to report Bunch.
            var document = new StatDocument("Сведения о производстве", "П-1", 3, "3",
                new DatePeriod(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)), "март 2024 г.",
                "12345678", "0601012", "345", "678", StatDocumentType.Type3, "0601012_345_678_12345678_2024_3.xml",
                new[] { new PropEntry("ReportingYear", "2024") }, 461001);
            var serializer = new StatDocumentSerializer();

            var readBack = serializer.Deserialize(serializer.Serialize(document));

            Assert.Equal(StatDocumentType.Bunch, readBack.ReportType);
            Assert.Equal(document.ReportingPeriod, readBack.ReportingPeriod);
            Assert.Equal("0601012", readBack.Okud);
        }

        [Fact]
        public void SfrDocuments_ReadFromTheSameProperties_AreEqual()
        {
            // Read builds a new document on each call, so both asserts compare two separate
            // instances by value and by hash.
            SfrDocument Read() => new SfrDocument(1800101, new List<PropEntry> { new PropEntry("Gfv", "1800101"), new PropEntry("RegNumber", "087-101-000001") });

            Assert.Equal(Read(), Read());
            Assert.Equal(Read().GetHashCode(), Read().GetHashCode());
        }

        [Fact]
        public void IdFile_IsParsedIntoItsPartsAndWrittenBack()
        {
            // withMri carries two four-digit codes before the INN and KPP; individual carries one
            // code and a 12-digit INN with no KPP.
            const string withMri = "NO_NDS_7702_7701_7701234567770101001_20240420_3F2504E0-4F89-11D3-9A0C-0305E82C3301";
            const string individual = "NO_NDFL3_7701_770123456789_20240420_A1";

            var idFile = IdFile.Parse(withMri);

            Assert.Equal("NO_NDS", idFile.Prefix);
            Assert.Equal("7702", idFile.MriCode);
            Assert.Equal("7701", idFile.IfnsCode);
            // The 19-character block 7701234567770101001 splits into a 10-digit INN and a 9-digit
            // KPP.
            Assert.Equal("7701234567", idFile.SenderInn);
            Assert.Equal("770101001", idFile.SenderKpp);
            Assert.Equal("20240420", idFile.Date);
            Assert.Equal(withMri, idFile.ToString());
            // With only one code present, MriCode is expected to be null and the 12-digit block
            // read whole as the INN.
            Assert.Null(IdFile.Parse(individual).MriCode);
            Assert.Equal("770123456789", IdFile.Parse(individual).SenderInn);
            // TryParse is expected to fail for an identifier whose only code field has two digits.
            Assert.False(IdFile.TryParse("NO_NDS_77_7701234567770101001_20240420_A1", out _));
        }
    }
}
