/*
 * Marks the settings type obsolete and offers CreateDefault, a factory that returns a new instance
 * from the parameterless constructor with no further setup.
 */
using System;
using Kontur.FormsClassification.FictionTools;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Packs;
using Kontur.FormsClassification.Resolver;
using Kontur.FormsClassification.Trash;
using Vostok.Logging.Abstractions;

namespace Kontur.FormsClassification.Core;

[Obsolete]
public class ClassificationSettings : IClassificationSettings
{
   
    public static ClassificationSettings CreateDefault()
    {
        return new ClassificationSettings();
    }

}
