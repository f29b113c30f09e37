/*
 * Runs ValidateModelAttribute on every MVC action and disables the automatic invalid-model
 * response, so invalid state reaches that filter instead.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Common.Configuration;

public static class ValidationConfigurationExtensions
{
    public static void AddCustomModelValidation(this IServiceCollection services)
    {
        services.Configure<MvcOptions>(options => { options.Filters.Add(typeof(ValidateModelAttribute)); });
        services.Configure<ApiBehaviorOptions>(options => { options.SuppressModelStateInvalidFilter = true; });
    }
}
