namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    using System;

    /// <summary>
    /// DTO, представляющий описание документа.
    /// </summary>
    public class DocflowDescriptionDTO
    {
        /// <summary>
        /// Список ГФВ.
        /// </summary>
        public int[] GFVs { get; set; }

        /// <summary>
        /// Фсс рег. номер.
        /// </summary>
        public string FssId { get; set; }

        /// <summary>
        /// Получатель.
        /// </summary>
        public string Recipient { get; set; }

        /// <summary>
        /// ПФР рег. номер.
        /// </summary>
        public string PfrRegistrationNumber { get; set; }

        /// <summary>
        /// Section разделов ПФР.
        /// </summary>
        public SfrSection[] SfrSections { get; set; }
    }

    /// <summary>
    /// One section per reporting form version, with the main and correction periods; every date may
    /// be null.
    /// </summary>
    public class SfrSection
    {
        public int Gfv { get; set; }

        public string CorrectionType { get; set; }

        public string CorrectionNumber { get; set; }

        public DateTime? PeriodBegin { get; set; }

        public DateTime? PeriodEnd { get; set; }

        public DateTime? CorrectionPeriodBegin { get; set; }

        public DateTime? CorrectionPeriodEnd { get; set; }
    }
}
