/*
 * Experiment checks are made by experiment name; the data is whatever string is stored with that
 * experiment.
 */
namespace TelnoVik.Talk.Experiments;

public interface IExperimentService
{
    Task<bool> IsExperimentEnabled(string experimentName, string userId, string domainAddress);
    Task<UserExperiments> GetExperiments(string userId, string domainAddress);
    Task<string?> GetExperimentData(string experimentName);
}
