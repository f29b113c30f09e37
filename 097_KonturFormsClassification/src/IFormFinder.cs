/*
 * Finds forms in a given id-to-form dictionary, and also reports the file reader info it used and
 * a properties count.
 */
using System.Collections.Generic;
using Kontur.FormsClassification.Resolver.FileReaders;

namespace Kontur.FormsClassification
{
	internal interface IFormFinder
	{	    
	    IList<Form> FindAllForms(IReadOnlyDictionary<int, Form> formsDict);
	    IFileReaderInfo GetUsedReaderInfo();
        int PropertiesCount { get; }
    }
}
