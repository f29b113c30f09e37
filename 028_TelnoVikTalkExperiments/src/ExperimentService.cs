/*
 * Decides which named experiments are on for a user and domain. All experiments are read from the
 * repository in one batch and cached together for one minute. An experiment is on when any of its
 * rules admits the user. Load failures are logged and treated as having no experiments, so callers
 * get false, an empty set or null rather than an exception.
 */
using Backyard.Data;
using Backyard.Data.Extensions;

using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Experiments;

internal class ExperimentService : IExperimentService
{
    public ExperimentService(IRepository<ExperimentInfo> repository, ILogger<ExperimentService> logger, IMemoryCache cache)
    {
        _repository = repository;
        _logger     = logger;
        _cache      = cache;
    }

    public async Task<bool> IsExperimentEnabled(string experimentName, string userId, string domainAddress)
    {
        var experiment = await GetExperimentByName(experimentName);
        return experiment != null && IsEnabled(experiment, userId, domainAddress);
    }

    public async Task<UserExperiments> GetExperiments(string userId, string domainAddress)
    {
        ExperimentInfo[] infos;
        try
        {
            infos = await GetExperiments();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error detect experiment");
            return UserExperiments.Empty;
        }

        return new UserExperiments(infos.Where(e => IsEnabled(e, userId, domainAddress)).Select(e => e.Name));
    }

    public async Task<string?> GetExperimentData(string experimentName)
    {
        return (await GetExperimentByName(experimentName))?.Data;
    }

    private bool IsEnabled(ExperimentInfo experiment, string userId, string domainAddress)
    {
        // An experiment with no rules is never on.
        if (experiment.Rules == null)
            return false;
        return experiment.Rules.Any(rule => IsRuleEnabled(rule, experiment.Version, userId, domainAddress));
    }

    private bool IsRuleEnabled(ExperimentInfoRule rule, int version, string? userId, string domainAddress)
    {
        // A rule with listed domains rejects any other domain. An empty domainAddress skips this
        // check, and so do null or empty Domains.
        if (!string.IsNullOrEmpty(domainAddress) && rule.Domains is { Length: > 0 } && !rule.Domains.Contains(domainAddress))
            return false;

        // The values 0 and 100 are decided without hashing, so they work even without a user id.
        // Other values compare the user's bucket with the percentage: a rule of 30 admits buckets
        // 0 through 30. Because the version is part of the hash, a new version reshuffles which
        // users fall in.
        return rule.UserPercentage switch
            {
                0 => false,
                100 => true,
                _ => !string.IsNullOrEmpty(userId) && ExperimentHelpers.CalculatePercent(userId, version) <= rule.UserPercentage
        };
    }

    private async Task<ExperimentInfo?> GetExperimentByName(string experimentName)
    {
        ExperimentInfo? experiment = null;
        try
        {
            var infos = await GetExperiments();
            experiment = infos.FirstOrDefault(e => e.Name == experimentName);
            if (experiment == null)
                return experiment;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error detect experiment");
            return experiment;
        }

        return experiment;
    }

    private async Task<ExperimentInfo[]> GetExperiments()
    {
        // On a cache miss the whole table is reloaded. If the repository throws, the exception
        // reaches the public methods, which log it, and nothing is cached.
        var experiments = _cache.Get<ExperimentInfo[]>(CacheKey);
        if (experiments != null)
            return experiments;
        experiments = await _repository.GetAll().ToArrayAsync();
        // With absolute expiration, repository changes show up within a minute, however often the
        // entry is read.
        _cache.Set(CacheKey, experiments, new MemoryCacheEntryOptions().SetAbsoluteExpiration(CacheTime));
        return experiments;
    }

    private static readonly TimeSpan   CacheTime = TimeSpan.FromMinutes(1d);
    private readonly        IRepository<ExperimentInfo> _repository;
    private readonly        ILogger<ExperimentService>  _logger;
    private readonly        IMemoryCache                _cache;
    private const           string      CacheKey = "experiments-infos";
}
