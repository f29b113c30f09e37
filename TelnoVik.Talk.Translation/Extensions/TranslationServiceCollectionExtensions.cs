using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TelnoVik.Talk.Translation.Extensions;

public static class TranslationServiceCollectionExtensions
{
    /// <summary>
    /// Adds the part's texts and, once, the service that looks them up.
    /// </summary>
    public static IServiceCollection AddTranslationData<TTranslationData>(this IServiceCollection dependencies)
        where TTranslationData : TranslationDataBase
    {
        dependencies.AddSingleton<TranslationDataBase, TTranslationData>();
        dependencies.TryAddSingleton<ITranslationService, TranslationService>();
        return dependencies;
    }
}
