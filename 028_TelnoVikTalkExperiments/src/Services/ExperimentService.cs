/*
 * Answers experiment questions from one list of all experiment documents, loaded through the
 * repository and kept in the in-memory cache under one key with a one-minute lifetime, so database
 * edits can take that long to show. Every public method reaches the list through GetExperiments;
 * read failures are logged and turn into "off", an empty result or null data rather than
 * exceptions.
 */
using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Experiments.Services;

internal class ExperimentService : IExperimentService
{
    public ExperimentService(IExtendedRepository<ExperimentInfo> repository, ILogger<ExperimentService> logger, ITalkInMemoryCache cache)
    {
        this.repository = repository;
        this.logger = logger;
        this.cache = cache;
    }

    public async Task<bool> IsExperimentEnabled(string experimentName, string userId, string domainAddress)
    {
        return await IsExperimentEnabled(
            experimentName,
            new ExperimentOptions
            {
                UserId = userId,
                DomainAddress = domainAddress,
            });
    }


    public async Task<bool> IsExperimentEnabled(string experimentName, ExperimentOptions options)
    {
        var experiment = await GetExperimentByName(experimentName);
        // A missing name or a failed read both give false.
        return experiment is not null && experiment.IsEnabled(options);
    }

    public async Task<UserExperiments> GetExperiments(string userId, string domainAddress)
    {
        return await GetExperiments(new ExperimentOptions
        {
            UserId = userId,
            DomainAddress = domainAddress,
        });
    }


    public async Task<UserExperiments> GetExperiments(ExperimentOptions options)
    {
        IReadOnlyList<ExperimentInfo> experiments;
        try
        {
            experiments = await GetExperiments();
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Не смогли получить эксперимент");
            // A failed read yields no enabled experiments instead of throwing.
            return UserExperiments.Empty;
        }

        return new UserExperiments(
            experiments
                .Where(e => e.IsEnabled(options))
                .Select(e => e.Name));
    }

    public async Task<string?> GetExperimentData(string experimentName)
    {
        // Data comes back even when the experiment is off for the caller; null means no such
        // experiment, no data or a failed read.
        return (await GetExperimentByName(experimentName))?.Data;
    }

    #region private

    private async Task<ExperimentInfo?> GetExperimentByName(string experimentName)
    {
        ExperimentInfo? experiment = null;
        try
        {
            var experiments = await GetExperiments();
            // Names compare ordinally and case-sensitively; with duplicate names the first
            // document in loaded order wins.
            experiment = experiments.FirstOrDefault(e => e.Name == experimentName);
            if (experiment is null)
                return experiment;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Не смогли получить эксперимент");
            return experiment;
        }

        return experiment;
    }

    private async Task<IReadOnlyList<ExperimentInfo>> GetExperiments()
    {
        return await cache.GetOrCreate(
            CacheKey,
            async t =>
            {
                // This factory runs only when the cache has no entry, so the whole collection is
                // read and unknown scopes are logged once per refill, not per request.
                var experiments = await repository.GetAll().ToListAsync(t);
                LogUnknownExperimentScopes(experiments);
                return experiments;
            },
            CacheTime
        );
    }

    private void LogUnknownExperimentScopes(IEnumerable<ExperimentInfo> experiments)
    {
        // Experiments with a null Scope are not reported here, only those whose stored scope read
        // back as Unknown.
        var experimentNames = string.Join(", ", experiments
            .Where(experiment => experiment.Scope == ExperimentScope.Unknown)
            .Select(experiment => experiment.Name));

        if (!string.IsNullOrEmpty(experimentNames))
            logger.LogError("Неизвестный scope у экспериментов {ExperimentNames}", experimentNames);
    }

    private readonly IExtendedRepository<ExperimentInfo> repository;
    private readonly ILogger<ExperimentService> logger;
    private readonly ITalkInMemoryCache cache;
    private const string CacheKey = "experiments-infos";
    private static readonly TimeSpan CacheTime = TimeSpan.FromMinutes(1);

    #endregion
}
