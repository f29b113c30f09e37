/*
 * Key strings for requisites attached to docflows. Top-level keys cover the employee policy
 * number, names, Inn and correction number, and nested groups cover tax-secret agreements and
 * traceability data. The keys mix a forms/ prefix, a traceability/ prefix and bare names in kebab
 * and camel case, so each one must be copied exactly.
 */
namespace KE.API.ExternDocflowServiceV2
{
    public static class DocflowRequisites
    {
        public const string PolicyNumber = "forms/EmployeePolicyNumber";
        /// <summary>
        /// The constant is named PersonSecondName but its key is EmployeeLastName.
        /// </summary>
        public const string PersonSecondName = "forms/EmployeeLastName";
        public const string PersonFirstName = "forms/EmployeeFirstName";
        public const string PersonMiddleName = "forms/EmployeeMiddleName";
        public const string PersonInn = "forms/EmployeeInn";
        public const string CorrectionNumber = "correction-number";

        /// <summary>
        /// Tax-secret keys follow no single case style: agreement-type, start-date and end-date are
        /// kebab case, while the others are bare camel-case names.
        /// </summary>
        public class TaxSecret
        {
            public const string AgreementType = "agreement-type";
            public const string PrPredSved = "prPredSved";
            public const string YearBegin = "YearBegin";
            public const string YearEnd = "YearEnd";
            public const string StartDate = "start-date";
            public const string EndDate = "end-date";
            public const string SetInform = "SetInform";
            public const string NameOrgSvUl = "NameOrgSvUl";
            /// <summary>
            /// InnSvUl maps to receiver-inn and INN maps to PayerInn, so neither constant name
            /// matches its key.
            /// </summary>
            public const string InnSvUl = "receiver-inn";
            public const string INN = "PayerInn";
        }

        /// <summary>
        /// Only the notification number and date use the traceability/ prefix; the other
        /// traceability keys are under forms/.
        /// </summary>
        public static class Traceability
        {
            public const string NotificationNumber = "traceability/uved-numb";
            public const string NotificationDate = "traceability/uved-date";
            public const string FormName = "forms/FormName";
            public const string GoodsName = "forms/goodsName";
            public const string Tnved = "forms/tnved";
            public const string Okpd = "forms/okpd";
            public const string GoodsQuantity = "forms/goodsQuantity";
            public const string GoodsUnit = "forms/goodsUnit";
            public const string GoodsPriceNoNds = "forms/goodsPriceNoNds";
            public const string NotificationRnpt = "forms/notificRnpt";
            public const string DocumentInfo = "forms/documentInfo";
            public const string Seller = "forms/seller";
        }
    }
}
