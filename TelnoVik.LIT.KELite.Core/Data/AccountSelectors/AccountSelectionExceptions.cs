using System;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Data.AccountSelectors
{
    /// <summary>What an account or organization was looked for by, in the user's words.</summary>
    public interface ISelectionCriterionDescription
    {
        string GetSearchConditionDescription();
    }

    /// <summary>Looked for by INN and KPP: "ИНН 7701234567 и КПП 770101001" (the INN alone when there is no KPP).</summary>
    public class InnKppCriterionDescription : ISelectionCriterionDescription
    {
        public InnKppCriterionDescription(InnKpp innKpp)
        {
            InnKpp = innKpp ?? throw new ArgumentNullException(nameof(innKpp));
        }

        public InnKpp InnKpp { get; }

        public string GetSearchConditionDescription() =>
            string.IsNullOrEmpty(InnKpp.Kpp) ? "ИНН " + InnKpp.Inn : "ИНН " + InnKpp.Inn + " и КПП " + InnKpp.Kpp;
    }
}

namespace TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions
{
    using TelnoVik.LIT.KELite.Core.Data.AccountSelectors;

    /// <summary>No account or organization could be chosen for a document: a short message and a comment for the user.</summary>
    public class AccountSelectionException : Exception
    {
        public AccountSelectionException(ISelectionCriterionDescription criterionDescription, string shortMessage, string comment)
            : base(shortMessage + " " + comment)
        {
            CriterionDescription = criterionDescription;
            ShortMessage = shortMessage;
            Comment = comment;
        }

        public ISelectionCriterionDescription CriterionDescription { get; }
        public string ShortMessage { get; }
        public string Comment { get; }
    }

    /// <summary>The program has no accounts at all.</summary>
    public class NoAccountsException : AccountSelectionException
    {
        public NoAccountsException(ISelectionCriterionDescription criterionDescription)
            : base(criterionDescription, "Нет пользователя.", "Добавьте пользователя в меню \"Настройки/Пользователи и организации\".")
        {
        }
    }

    /// <summary>No account has the organization, or the one that has it is disabled.</summary>
    public class NoSuitableAccountException : AccountSelectionException
    {
        public NoSuitableAccountException(ISelectionCriterionDescription criterionDescription, IAccount disabledAccount = null)
            : base(criterionDescription,
                   disabledAccount == null ? "Пользователь не найден." : "Пользователь найден, но отключен.",
                   disabledAccount == null
                       ? "Ни у одного пользователя нет организации с " + criterionDescription.GetSearchConditionDescription() + "."
                       : "Включите пользователя \"" + disabledAccount.Title + "\" в меню \"Настройки/Пользователи и организации\".")
        {
            Account = disabledAccount;
        }

        /// <summary>The disabled account that has the organization; null when none has it.</summary>
        public IAccount Account { get; }
        public bool AccountIsDisabled => Account != null;
    }

    /// <summary>The chosen account has no organization that fits.</summary>
    public class NoSuitableOrganizationException : AccountSelectionException
    {
        public NoSuitableOrganizationException(ISelectionCriterionDescription criterionDescription, IAccount account)
            : base(criterionDescription, "Организация не найдена.",
                   "У пользователя \"" + account?.Title + "\" нет организации с " + criterionDescription.GetSearchConditionDescription() + ".")
        {
        }
    }

    /// <summary>Several enabled accounts have the organization.</summary>
    public class AmbiguousAccountSelectionException : AccountSelectionException
    {
        public AmbiguousAccountSelectionException(ISelectionCriterionDescription criterionDescription)
            : base(criterionDescription, "Не удалось выбрать пользователя.",
                   "Организация с " + criterionDescription.GetSearchConditionDescription() + " есть у нескольких включенных пользователей.")
        {
        }
    }

    /// <summary>The account has several organizations that fit.</summary>
    public class AmbiguousOrganizationSelectionException : AccountSelectionException
    {
        public AmbiguousOrganizationSelectionException(ISelectionCriterionDescription criterionDescription, IAccount account)
            : base(criterionDescription, "Не удалось выбрать организацию.",
                   "У пользователя \"" + account?.Title + "\" несколько организаций с " + criterionDescription.GetSearchConditionDescription() + ".")
        {
            AccountDescription = account?.Title;
        }

        public string AccountDescription { get; }
    }

    /// <summary>A warrant can't be kept for an organization whose signing certificate is a person's.</summary>
    public class OrgWithPersonSignCertificateWarrantSavingException : Exception
    {
        public OrgWithPersonSignCertificateWarrantSavingException(IOrganization organization)
            : base("Сертификат для подписи организации выдан физическому лицу, доверенность для нее не сохраняется.")
        {
            Organization = organization ?? throw new ArgumentNullException(nameof(organization));
        }

        public IOrganization Organization { get; }
    }
}
