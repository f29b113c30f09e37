/*
 * Holds one built set of classification helpers so callers reach them all through a single object.
 * The constructor takes thirteen collaborators and stores each one, as given, in a get-only
 * property, so the set cannot change after construction. ClassificationSnapshotBuilder.Build
 * creates every collaborator from the same parsed XML before it calls this constructor. Callers
 * such as the SetPropertyForTestsOnly extension reach the parsed forms through the Classification
 * property.
 */
using Kontur.FormsClassification.Core.Periods;
using Kontur.FormsClassification.Core.Resolver;
using Kontur.FormsClassification.FictionTools;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Packs;
using Kontur.FormsClassification.Trash;

namespace Kontur.FormsClassification.Core;

public class ClassificationSnapshot:IClassificationSnapshot
{
	
	public ClassificationSnapshot(
		IClassification classification, 
		IEmptyFilesCache emptyFilesCache, 
		ISppfd sppfd, 
		IFormInPackHelper formInPackHelper, 
		IClassificationTrash classificationTrash, 
		IFormatProperties formatProperties, 
		IResolver resolver, 
		IFormatsSynonyms formatsSynonyms, 
		IPeriodCodesHelper periodCodesHelper, 
		ITitleResolver titleResolver,
		IDescriptionPeriodHelper descriptionPeriodHelper,
		IDocTypeResolver docTypeResolver,
		IPeriodConverter periodConverter)
	{
		Classification = classification;
		EmptyFilesCache = emptyFilesCache;
		Sppfd = sppfd;
		FormInPackHelper = formInPackHelper;
		ClassificationTrash = classificationTrash;
		FormatProperties = formatProperties;
		this.Resolver = resolver;
		FormatsSynonyms = formatsSynonyms;
		PeriodCodesHelper = periodCodesHelper;
		TitleResolver = titleResolver;
		DescriptionPeriodHelper = descriptionPeriodHelper;
		DocTypeResolver = docTypeResolver;
		PeriodConverter = periodConverter;
	}

	public string ResourcesInfo
	{
		get { return ""; }
	}

	public string ResourcesInfoType
	{
		get { return ""; }
	}
	
	public IDescriptionPeriodHelper DescriptionPeriodHelper { get; }
	
	public IDocTypeResolver DocTypeResolver { get; }
	
	public IPeriodConverter PeriodConverter { get; }
	
	public IClassification Classification { get; }
	
	public IEmptyFilesCache EmptyFilesCache { get; }
	
	public ISppfd Sppfd { get; }
	
	public IFormInPackHelper FormInPackHelper { get; }
	
	public IClassificationTrash ClassificationTrash { get; }
	
	public IFormatProperties FormatProperties { get; }
	
	public IResolver Resolver { get; }
	
	public IFormatsSynonyms FormatsSynonyms { get; }
	
	public IPeriodCodesHelper PeriodCodesHelper { get; }
	
	public ITitleResolver TitleResolver { get; }
}
