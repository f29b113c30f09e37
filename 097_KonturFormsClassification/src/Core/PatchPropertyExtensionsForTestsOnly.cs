/*
 * Writes a property value through the form's attributes object when that object is a
 * DynamicFormsAttributes, and otherwise throws naming the actual attributes type.
 */
using System;
using Kontur.FormsClassification.Core;

namespace Kontur.FormsClassification.Core;

public static class PatchPropertyExtensionsForTestsOnly
{
	public static void SetPropertyForTestsOnly(this IClassificationSnapshot form, int gfv, string name, string value)
	{
		var attributes = form.Classification.GetForm(gfv).Properties;
		if (attributes is DynamicFormsAttributes dynamicFormAttributes)
		{
			dynamicFormAttributes[name] = value;
		}
		else
		{
			throw new Exception("Unknown attributes implementation: " + attributes.GetType().Name);
		}
	}
}
