/*
 * ADV11Document exposes, through read-only properties, the values held in an internal Adv11Data
 * bag, and passes the common PFR data to its base. Every payment figure is split into insurance,
 * accumulative and additional parts, kept in the Payments base type. PaymentsRecord adds a year to
 * those parts and ChargedRecord adds a rate sign. A PaymentsTable holds a read-only list of year
 * records and a separate total row.
 */
using System;
using System.Collections;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Plain field bag with no validation, filled before it is handed to the ADV11Document
    /// constructor.
    /// </summary>
    internal class Adv11Data
    {
        public int QuantityOfSZVBatches;
        public int QuantityOfInsurants;

        public string PrimaryRateCode;
        public string SecondaryRateCode;

        public ADV11Document.PaymentsTable DebtsEnd;
        public ADV11Document.PaymentsTable DebtsBeginning;
        public ADV11Document.PaymentsTable Paid;
        public ADV11Document.ChargedRecord Charged;
        public string CompositionDate;
    }

    [Serializable]
    public class ADV11Document : PFRDocument
    {
        /// <summary>
        /// Keeps a reference to the given bag, so later changes to its fields show through the
        /// properties.
        /// </summary>
        internal ADV11Document(Adv11Data adv11Data, CommonData commonData)
            : base(commonData) =>
            this.adv11Data = adv11Data;

        public int QuantityOfSZVBatches => adv11Data.QuantityOfSZVBatches;

        public int QuantityOfInsurants => adv11Data.QuantityOfInsurants;

        public string PrimaryRateCode => adv11Data.PrimaryRateCode;

        public string SecondaryRateCode => adv11Data.SecondaryRateCode;

        public PaymentsTable DebtsEnd => adv11Data.DebtsEnd;

        public PaymentsTable DebtsBeginning => adv11Data.DebtsBeginning;

        public PaymentsTable Paid => adv11Data.Paid;

        public ChargedRecord Charged => adv11Data.Charged;

        public string CompositionDate => adv11Data.CompositionDate;

        private readonly Adv11Data adv11Data;

        /// <summary>
        /// Rows are cast to PaymentsRecord when read, so an element of another type fails only when
        /// its index is read, with InvalidCastException.
        /// </summary>
        public class PaymentsTable : ReadOnlyCollectionBase
        {
            /// <summary>
            /// AddRange copies the elements into InnerList, so later changes to the source
            /// collection do not reach the table.
            /// </summary>
            internal PaymentsTable(ICollection payments, Payments totalRecord)
            {
                TotalRecord = totalRecord;
                InnerList.AddRange(payments);
            }

            public PaymentsRecord this[int index] => (PaymentsRecord) InnerList[index];

            /// <summary>
            /// The total row is held apart from the indexed rows and is not counted in Count.
            /// </summary>
            public Payments TotalRecord { get; }
        }

        public class Payments
        {
            internal Payments(decimal insurancePart, decimal accumulativePart, decimal additionalPart)
            {
                InsurancePart = insurancePart;
                AccumulativePart = accumulativePart;
                AdditionalPart = additionalPart;
            }

            public decimal InsurancePart { get; }
            public decimal AccumulativePart { get; }
            public decimal AdditionalPart { get; }
        }

        [Serializable]
        public class PaymentsRecord : Payments
        {
            internal PaymentsRecord(int year, decimal insurancePart, decimal accumulativePart, decimal additionalPart)
                : base(insurancePart, accumulativePart, additionalPart)
                => Year = year;

            /// <summary>
            /// Copies the three parts from a Payments value; e.g. year 2020 with parts (100, 50, 0)
            /// gives a record with Year 2020 and the same parts.
            /// </summary>
            internal PaymentsRecord(int year, Payments payments)
                : this(year, payments.InsurancePart, payments.AccumulativePart, payments.AdditionalPart)
            {
            }

            public int Year { get; }
        }

        [Serializable]
        public class ChargedRecord : Payments
        {
            internal ChargedRecord(string rateSign, decimal insurancePart, decimal accumulativePart, decimal additionalPart)
                : base(insurancePart, accumulativePart, additionalPart)
                => RateSign = rateSign;

            /// <summary>
            /// Same copy as in PaymentsRecord, with the rate sign in place of the year.
            /// </summary>
            internal ChargedRecord(string rateSign, Payments payments)
                : this(rateSign, payments.InsurancePart, payments.AccumulativePart, payments.AdditionalPart)
            {
            }

            public string RateSign { get; }
        }
    }
}
