/*
 * Public entry point for experiment checks; the obsolete overloads only wrap userId and
 * domainAddress into ExperimentOptions, leaving CustomProperty and Scope null, so they match only
 * experiments without a Scope.
 */
using TelnoVik.Talk.Experiments.Models;

namespace TelnoVik.Talk.Experiments.Services;

public interface IExperimentService
{
    [Obsolete("Для сохранения обратной совместимости")]
    Task<bool> IsExperimentEnabled(string experimentName, string userId, string domainAddress);
    
    Task<bool> IsExperimentEnabled(string experimentName, ExperimentOptions options);

    [Obsolete("Для сохранения обратной совместимости")]
    Task<UserExperiments> GetExperiments(string userId, string domainAddress);

    Task<UserExperiments> GetExperiments(ExperimentOptions options);

    Task<string?> GetExperimentData(string experimentName);
}
