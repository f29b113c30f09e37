// TelnoVik.LIT.KELite.Core.Service.Manager.CertificateUpdaters: certificates the program keeps that end within a month (or
// have ended), replaced by their renewal in the user's certificate store: a valid certificate of the same owner (subject)
// and issuer, with its private key, that ends later.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager.Fss;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Service.Manager.CertificateUpdaters
{
    /// <summary>What a kept certificate is used for.</summary>
    public enum CertificateUsageType
    {
        /// <summary>The account signs in with it (the certificate with its private key): the service learns the new one when the account is next updated.</summary>
        PfxCertificate,
        /// <summary>The organization signs its reports with it: the service learns the new one when the account is next updated.</summary>
        SigCertificate,
        /// <summary>The organization signs its reports to the social insurance fund with it.</summary>
        FssCertificate,
        /// <summary>The organization signs its reports to the social fund with it.</summary>
        SfrCertificate
    }

    public interface IUpdatedCertificateInfo
    {
        CertificateUsageType CertificateUsageType { get; }
        /// <summary>The account or organization whose certificate it is.</summary>
        string Owner { get; }
        Certificate OldCertificate { get; }
        Certificate NewCertificate { get; }
    }

    public class UpdatedCertificateInfo : IUpdatedCertificateInfo
    {
        public UpdatedCertificateInfo(CertificateUsageType certificateUsageType, string owner, Certificate oldCertificate, Certificate newCertificate)
        {
            CertificateUsageType = certificateUsageType;
            Owner = owner;
            OldCertificate = oldCertificate ?? throw new ArgumentNullException(nameof(oldCertificate));
            NewCertificate = newCertificate ?? throw new ArgumentNullException(nameof(newCertificate));
        }

        public CertificateUsageType CertificateUsageType { get; }
        public string Owner { get; }
        public Certificate OldCertificate { get; }
        public Certificate NewCertificate { get; }
    }

    public interface ICertificatesUpdater
    {
        /// <summary>Replaces the certificates of the active accounts that have a renewal; the ones replaced.</summary>
        IList<IUpdatedCertificateInfo> UpdateCertificates();
    }

    public class CertificatesUpdater : ICertificatesUpdater
    {
        private static readonly TimeSpan renewalPeriod = TimeSpan.FromDays(30);
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly CertificatesStore certificatesStore;

        public CertificatesUpdater(ISessionContainerFactory sessionContainerFactory, CertificatesStore certificatesStore)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.certificatesStore = certificatesStore ?? throw new ArgumentNullException(nameof(certificatesStore));
        }

        public IList<IUpdatedCertificateInfo> UpdateCertificates()
        {
            var now = DateTime.Now;
            var renewals = certificatesStore.GetCertificates().Where(certificate => certificate.ValidFrom <= now && now < certificate.ValidTo).ToList();
            var updated = new List<IUpdatedCertificateInfo>();
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                foreach (var account in nhibernateService.GetAll<Account>().Where(account => !account.Disabled))
                {
                    account.CertificateData = Renew(CertificateUsageType.PfxCertificate, account.Title, account.CertificateData, renewals, now, updated);
                    nhibernateService.SaveOrUpdate(account);
                    foreach (var organization in account.Organizations)
                    {
                        organization.SignCertificateData = Renew(CertificateUsageType.SigCertificate, organization.Title, organization.SignCertificateData, renewals, now, updated);
                        organization.FssCertificateData = Renew(CertificateUsageType.FssCertificate, organization.Title, organization.FssCertificateData, renewals, now, updated);
                        organization.SfrCertificateData = Renew(CertificateUsageType.SfrCertificate, organization.Title, organization.SfrCertificateData, renewals, now, updated);
                        nhibernateService.SaveOrUpdate(organization);
                    }
                }
            }
            foreach (var info in updated)
                log.Info($"Сертификат ({info.CertificateUsageType}) '{info.Owner}' заменён: {info.OldCertificate.GetThumbprint()} -> {info.NewCertificate.GetThumbprint()}");
            return updated;
        }

        /// <summary>The data of the renewal when the certificate ends soon and has one; else the data as they were.</summary>
        private static byte[] Renew(CertificateUsageType usage, string owner, byte[] data, IList<Certificate> renewals, DateTime now, IList<IUpdatedCertificateInfo> updated)
        {
            var kept = Certificate.Deserialize(data);
            if (kept == null || kept.ValidTo - now > renewalPeriod)
                return data;
            var renewal = renewals.Where(certificate => certificate.Subject == kept.Subject && certificate.Issuer == kept.Issuer && certificate.ValidTo > kept.ValidTo && !certificate.Equals(kept))
                                  .OrderByDescending(certificate => certificate.ValidTo).FirstOrDefault();
            if (renewal == null)
                return data;
            updated.Add(new UpdatedCertificateInfo(usage, owner, kept, renewal));
            return renewal.Serialize();
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }

    /// <summary>Tells the user which certificates were replaced.</summary>
    public class UpdatedCertificatesForm : Form
    {
        public UpdatedCertificatesForm(IList<IUpdatedCertificateInfo> certificateInfos, bool isScheduledToUpdate)
        {
            if (certificateInfos == null) throw new ArgumentNullException(nameof(certificateInfos));
            Text = "Обновление сертификатов";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(640, 320);
            var list = new ListView {View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true};
            list.Columns.Add("Назначение", 150);
            list.Columns.Add("Владелец", 220);
            list.Columns.Add("Был действителен до", 120);
            list.Columns.Add("Действителен до", 120);
            foreach (var info in certificateInfos)
                list.Items.Add(new ListViewItem(new[]
                    {
                        Describe(info.CertificateUsageType), info.Owner, info.OldCertificate.ValidTo.ToShortDateString(), info.NewCertificate.ValidTo.ToShortDateString()
                    }));
            var note = new Label
                {
                    Dock = DockStyle.Top, Height = 40,
                    Text = isScheduledToUpdate
                        ? "Найдены новые сертификаты. Сертификаты пользователей и организаций будут обновлены на сервере при обновлении пользователей."
                        : "Найдены новые сертификаты, они заменили истекающие."
                };
            var ok = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom};
            Controls.Add(list);
            Controls.Add(note);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        private static string Describe(CertificateUsageType usage)
        {
            switch (usage)
            {
                case CertificateUsageType.PfxCertificate:
                    return "Вход пользователя";
                case CertificateUsageType.SigCertificate:
                    return "Подпись организации";
                case CertificateUsageType.FssCertificate:
                    return "Подпись в ФСС";
                case CertificateUsageType.SfrCertificate:
                    return "Подпись в СФР";
                default:
                    throw new ArgumentOutOfRangeException(nameof(usage), usage, null);
            }
        }
    }
}
