/*
 * Gathers diagnostic data for a support session, sends it through an API client and reports the
 * widget link, elapsed time and log archive size. ExecuteInternal sets a status text and builds
 * the creation DTO from the core version, a formatted string of all accounts, the head
 * organization of the single active account and the zipped logs. It then sets a second status text
 * and posts the DTO. The account and log helpers each catch and log their own exceptions, so one
 * failing part leaves the rest of the package in place. Any other exception turns the whole run
 * into an error result.
 */
using System;
using System.Linq;

using Kontur.KELite.Api.Client.V1.Support.POCOs;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Extensions;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Support
{
    /// <summary>
    /// Outcome of one command run. On failure only ErrorOccured and TimeSpent are set, so
    /// SupportWidgetUri stays null and LogsSize stays 0.
    /// </summary>
    public class CreateSupportSessionCommandResult
    {
        public Uri SupportWidgetUri { get; set; }
        public bool ErrorOccured { get; set; }
        public TimeSpan TimeSpent { get; set; }
        public long LogsSize { get; set; }
    }

    public class CreateSupportSessionCommand : CommandWithResult<CreateSupportSessionCommandResult>
    {
        public CreateSupportSessionCommand(
            [NotNull] IZippedLogsProvider zippedLogsProvider,
            [NotNull] IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider,
            [NotNull] IUserEnvironment userEnvironment,
            [NotNull] IAccountUtility accountUtility) 
            : base("Переход в Центр Поддержки")
        {
            // Every dependency is required: a null one throws ArgumentNullException here rather
            // than failing later inside ExecuteInternal.
            this.zippedLogsProvider = zippedLogsProvider ?? throw new ArgumentNullException(nameof(zippedLogsProvider));
            this.keLiteApiClientProvider = keLiteApiClientProvider ?? throw new ArgumentNullException(nameof(keLiteApiClientProvider));
            this.userEnvironment = userEnvironment ?? throw new ArgumentNullException(nameof(userEnvironment));
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
        }

        protected override CreateSupportSessionCommandResult ExecuteInternal()
        {
            // The start time is taken before the try, so both the success result and the failure
            // result can report elapsed time.
            var startedAt = DateTime.Now;
            try
            {
                ChangeText("Подготовка диагностической информации");

                var supportSessionCreationDto = PrepareSupportSessionCreationDto(out long logsSize);

                ChangeText("Отправка диагностической информации");

                var supportSessionDTO = keLiteApiClientProvider.GetOrCreate(null).V1.SupportClient.CreateSupportSession(supportSessionCreationDto);

                var result = new CreateSupportSessionCommandResult
                {
                    SupportWidgetUri = supportSessionDTO.WidgetLink,
                    TimeSpent = DateTime.Now - startedAt,
                    LogsSize = logsSize,
                };
                return result;
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into an error result instead of propagating.
                // This includes the unguarded read of the core version and the API call itself.
                log.Error("Error occured while opening tech support page.", ex);
                return new CreateSupportSessionCommandResult
                {
                    ErrorOccured = true,
                    TimeSpent = DateTime.Now - startedAt,
                };
            }
        }

        private SupportSessionCreationDTO PrepareSupportSessionCreationDto(out long logsSize)
        {
            var result = new SupportSessionCreationDTO
            {
                KeLiteVersion = userEnvironment.KELiteCoreVersion.ToString(),
                AccountsInfo = GetAccountsFormattedStringSafely(),
                AccountInfo = GetAccountInfoOrDefaultSafely(),
            };
            TryAddZippedLogs(result, out logsSize);
            return result;
        }

        private AccountInfoDTO GetAccountInfoOrDefaultSafely()
        {
            AccountInfoDTO result = null;
            try
            {
                // SingleOrDefault yields null when there is no active account and throws when
                // there is more than one. That exception is caught below, so with several active
                // accounts AccountInfo is left null.
                var firstAccount = accountUtility.GetActiveAccounts().SingleOrDefault();
                var headOrganization = firstAccount?.FindHeadOrganization();
                if (headOrganization == null)
                    return null;
                result = new AccountInfoDTO
                {
                    Inn = headOrganization.Inn,
                    Kpp = headOrganization.Kpp,
                    OrgName = headOrganization.Title,
                };
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return result;
        }

        private string GetAccountsFormattedStringSafely()
        {
            string result = string.Empty;
            try
            {
                // Each account is cast to IServerAccount, and one failing cast or lookup discards
                // the whole string and leaves it empty. Example: two accounts give two
                // "AbonentId:<…>, UserId:<…>, HeadInnKpp:<…>" entries, passed to JoinStrings with
                // ";". An account without a head organization shows the fixed not-linked text in
                // place of the INN/KPP.
                result = accountUtility.GetAllIncludingHeadless()
                    .Select(account => $"AbonentId:<{((IServerAccount)account).AbonentId}>, UserId:<{((IServerAccount)account).UserId}>, HeadInnKpp:<{account.FindHeadOrganization()?.GetInnKpp().ToString() ?? "Не привязана"}>")
                    .JoinStrings(";");
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return result;
        }

        private void TryAddZippedLogs(SupportSessionCreationDTO supportSessionCreationDto, out long logsSize)
        {
            IDataWithSize zippedLogsData = null;
            try
            {
                zippedLogsData = zippedLogsProvider.Get();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // The size check is strict, so an archive at or above MaxAttachmentSize is left out of
            // the DTO while logsSize still reports its size. A provider failure leaves ZippedLogs
            // unset and logsSize at 0.
            if (zippedLogsData != null && zippedLogsData.Size < MaxAttachmentSize)
                supportSessionCreationDto.ZippedLogs = zippedLogsData.ReadAllBytes();
            logsSize = zippedLogsData?.Size ?? 0L;
        }

        private readonly IZippedLogsProvider zippedLogsProvider;
        private readonly IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider;
        private readonly IUserEnvironment userEnvironment;
        private readonly IAccountUtility accountUtility;


        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("Core");
        private static readonly long MaxAttachmentSize = 100.Megabyte();
    }
}
