/*
 * Maps document type strings to contract format ids, using a property read from format 600200
 * once, when the resolver is constructed. CreateMap replaces the whole docTypeToGfContract map
 * rather than updating it, so later lookups only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Exceptions;

using Vostok.Logging.Abstractions;

#pragma warning disable CS0618

namespace Kontur.FormsClassification.Core;

public class DocTypeResolver : IDocTypeResolver
{
    private const string mappingDocTypeToContractGfPropertyName = "mappingDocTypeToContractGf";
    private readonly IClassification classification;
    private readonly int gf = 600200;
    private readonly ILog log;

    private Dictionary<string, int> docTypeToGfContract = new Dictionary<string, int>();

    public DocTypeResolver(IClassification classification, ILog log)
    {
        this.classification = classification;
        this.log = log;
        CreateMap();
    }

    public List<int> GetGfvsByDocType(string docType)
    {
        // Returns a one-element list with the highest variant of that format; a null Variants list
        // throws InvalidOperationException.
        return new List<int> { (classification.GetFormat(gf).Variants ?? throw new InvalidOperationException("No valid GFV for ION")).Max() };
    }

    public int? GetContractGfByDocType(string docType)
    {
        // A missing key leaves contractGf at 0, and 0 is returned as null, so a mapping such as
        // "x:0" also yields null.
        docTypeToGfContract.TryGetValue(docType, out var contractGf);
        if (contractGf != 0)
        {
            return contractGf;
        }

        return null;
    }

    private void CreateMap()
    {
        try
        {
            string contractGfString = classification.GetFormat(gf).Properties[mappingDocTypeToContractGfPropertyName];
            if (string.IsNullOrEmpty(contractGfString))
            {
                return;
            }

            if (contractGfString.Split(',').IsEmpty())
            {
                return;
            }

            // Parses "a:1,b:2" into a→1 and b→2. A pair without ':', a non-numeric id or a
            // repeated type throws, and the catch below turns that into a FormatException.
            docTypeToGfContract = contractGfString.Split(',')
                .Select(i => i.Split(':'))
                .ToDictionary(
                    i => i[0],
                    i => int.Parse(i[1]));
        }
        catch (UnknownGFVException)
        {
            // An unknown format gives an empty map instead of failing construction.
            docTypeToGfContract = new Dictionary<string, int>();
        }
        catch (Exception ex)
        {
            log.Error(ex);
            throw new FormatException($"Неверный формат атрибута {mappingDocTypeToContractGfPropertyName}");
        }
    }
}
