/*
 * Domain queries over a Form, built on its Properties dictionary and its GroupId, FormatId,
 * VariantId and Id. Flags read through the FormExtensions accessors default to false when absent,
 * date and region lists are parsed from text, and family checks compare group or format numbers.
 * GetFormsApiScenario and GetDocflowType prefer an explicit property. Only when asked, they fall
 * back to an ordered chain of family checks where the first match wins. Organisation-type checks
 * decode a bit string through OrgTypesUtils.
 */
using System;
using System.Linq;
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Tools
{
    public static class FormatExtensions
    {
        public static bool IsAttachmentWithTwoTitles(this Form form)
        {
            // A missing or unparseable attribute counts as false.
            return form.GetBoolAttribute("isAttachmentWithTwoTitles") ?? false;
        }

        public static bool HlPatchTitleReqsSupported(this Form form)
        {
            // Both conditions are required: 'titleReqs' must be a token of patchingScenarios, and
            // patchInfo must have at least one token.
            return form.GetArrayAttribute("patchingScenarios").Contains("titleReqs") && form.HlPatchSupported();
        }

        /// <summary>
        /// Поддерживается ли патчинг подписанта
        /// </summary>
        public static bool HlPatchSignerSupported(this Form form)
        {
            // Same rule as for titleReqs, but with the 'signer' token.
            return form.GetArrayAttribute("patchingScenarios").Contains("signer") && form.HlPatchSupported();
        }

        public static bool HlPatchSupported(this Form form)
        {
            // Any non-empty token counts. A value made only of separators gives false.
            return form.GetArrayAttribute("patchInfo").Any();
        }

        /// <summary>
        /// Определяет номер главной для данного приложения
        /// </summary>
        public static int? AttachmentFor(this Form form)
        {
            // Null when the attribute is missing or is not an integer.
            return form.GetIntAttribute("attachmentFor");
        }

        /// <summary>
        /// Поддерживается ли патчинг формы через formsAPI
        /// </summary>
        public static bool FormsApiPatchSupported(this Form form)
        {
            return form.GetBoolAttribute("patchingFormsApi") ?? false;
        }

        public static DateTime GetFormPeriodBegin(this Form form)
        {
            // openDate is used unless it is null or empty; otherwise periodbegin is used.
            var value = !string.IsNullOrEmpty(form.Properties["formats:openDate"])
                ? form.Properties["formats:openDate"]
                : form.Properties["periodbegin"];

            // MinValue is returned when the chosen text is not exactly dd.MM.yyyy. For example,
            // '1.3.2021' gives MinValue, while '01.03.2021' gives 1 March 2021.
            var result = DateTime.MinValue;

            if (DateTime.TryParseExact(
                    value,
                    "dd.MM.yyyy",
                    System.Globalization.DateTimeFormatInfo.CurrentInfo,
                    System.Globalization.DateTimeStyles.None,
                    out var valueDateTime))
            {
                result = valueDateTime;
            }

            return result;
        }

        public static DateTime GetFormPeriodEnd(this Form form)
        {
            var value = !string.IsNullOrEmpty(form.Properties["formats:closeDate"])
                ? form.Properties["formats:closeDate"]
                : form.Properties["periodend"];

            // MaxValue is the fallback here, mirroring MinValue for the begin date, so an unparsed
            // end date compares later than any real date.
            var result = DateTime.MaxValue;

            if (DateTime.TryParseExact(
                    value,
                    "dd.MM.yyyy",
                    System.Globalization.DateTimeFormatInfo.CurrentInfo,
                    System.Globalization.DateTimeStyles.None,
                    out var valueDateTime))
            {
                result = valueDateTime;
            }

            return result;
        }

        /// <summary>
        /// Указывает, что форма хранится и считывается из дерева НО-1.01 (или DataTree филиала).
        /// </summary>
        public static bool IsStoredInDataTree(this Form form)
        {
            return form.GetBoolAttribute("formats:isStoredInDataTree") ?? false;
        }

        /// <summary>
        /// Определяет, проверяется ли контрольными соотношениями дома данный формат(при загрузке в кабинет они вызывают ДОМ, а значит их надо проверять)
        /// </summary>
        public static bool IsCheckedByDom(this Form form)
        {
            return form.GetBoolAttribute("formats:isCheckedByDom") ?? false;
        }

        /// <summary>
        /// Получить список регионов, в которых доступен формат
        /// </summary>
        /// <returns>Список регионов</returns>
        public static int[] GetRegions(this Form form)
        {
            // An empty property yields an empty array, which DisabledInRegion treats as no
            // whitelist.
            if (string.IsNullOrEmpty(form.Properties["formats:regions"]))
                return Array.Empty<int>();
            // '77,50;78' gives 77, 50 and 78. int.Parse throws FormatException on any entry that
            // is not a number.
            return form.Properties["formats:regions"]
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToArray();
        }

        /// <summary>
        /// Получить список регионов, в которых отключён формат
        /// </summary>
        /// <returns>Список регионов</returns>
        public static int[] GetDisabledRegions(this Form form)
        {
            if (string.IsNullOrEmpty(form.Properties["formats:disabledRegions"]))
                return Array.Empty<int>();
            // Same format and parsing rules as GetRegions.
            return form.Properties["formats:disabledRegions"]
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToArray();
        }

        public static bool DisabledInRegion(this Form form, int regionCode)
        {
            var availableRegions = form.GetRegions();
            // A non-empty available list acts as a whitelist. With regions 77 and 50, code 78 is
            // disabled even when it is absent from the disabled list.
            if (availableRegions.Length != 0 && !availableRegions.Contains(regionCode))
                return true;
            // Otherwise only the explicit disabled list decides.
            return form.GetDisabledRegions().Contains(regionCode);
        }

        public static bool DisabledInRegion(this Form form, string regionCode)
        {
            // A region code that is not an integer is reported as not disabled.
            return int.TryParse(regionCode, out var result) && form.DisabledInRegion(result);
        }

        /// <summary>
        /// Получить битовое значение типа/типов сдающих организаций для формы. Первый бит - российские организации, второй - некоммерческие организации,
        /// третий - иностранные организации, четвертый - банки. Если бит установлен в 1, соответствующий тип может сдавать форму.
        /// </summary>
        /// <returns>Типы сдающих организаций</returns>
        public static OrgTypes GetOrgTypes(this Form form)
        {
            var orgTypesProperty = form.Properties["formats:orgTypes"];
            // An empty or missing property falls back to '1111', with all four bits set.
            var orgTypesBitString = !string.IsNullOrEmpty(orgTypesProperty)
                ? orgTypesProperty
                : "1111";
            return OrgTypesUtils.ConvertBitStringToOrgTypes(orgTypesBitString);
        }

        public static bool AvailableFor(this Form form, OrgTypes orgTypes)
        {
            var formOrgTypes = form.GetOrgTypes();
            // Subset test: every requested type must be in the form's set. Asking for Russian and
            // Bank on a form that allows only Russian gives false.
            var availableFor = (orgTypes & formOrgTypes) == orgTypes;
            return availableFor;
        }

        public static bool AvailableFor(this Form form, int orgType)
        {
            // Codes 1 to 4 are mapped to a single type first; any other code maps to
            // OrgTypes.None.
            return form.AvailableFor(OrgTypesUtils.Covert1234ToOrgTypes(orgType));
        }

        public static bool AvailableAtLessForOneOf(this Form form, OrgTypes orgTypes)
        {
            var formOrgTypes = form.GetOrgTypes();
            // Overlap test: true when at least one requested type is allowed by the form.
            var availableFor = (orgTypes & formOrgTypes) != 0;
            return availableFor;
        }

        public static string[] GetCandyFormThemes(this Form form)
        {
            // Splits on commas without trimming, and a null property yields an empty array.
            return form.Properties["cf:editorThemes"]?.Split(',') ?? new string[0];
        }

        public static bool IsTechDoc(this Form form)
        {
            return form.GroupId == 25;
        }

        public static string GetFormsApiScenario(this Form form, bool onlyFromResources = true)
        {
            // An explicit non-empty fa:scenario is returned before any derivation.
            if (form.Properties.TryGetValue("fa:scenario", out var value) && !string.IsNullOrEmpty(value))
            {
                return value;
            }

            // With the default onlyFromResources, nothing is derived and null is returned.
            if (onlyFromResources)
            {
                return null;
            }

            // The checks below run in this order, and the first match decides the scenario.
            if (form.IsOutgoingLetter())
            {
                return "fns/letter";
            }

            if (form.IsFNSForm() || form.IsIonForm())
            {
                // An NDS report returns 'fns/nds' before the variant check, so only non-NDS forms
                // of variant 116 get null.
                if (form.IsNdsReport())
                    return "fns/nds";
                if (form.VariantId == 116)
                    return null;
                return "fns";
            }

            if (form.IsFssForm())
            {
                return "fss";
            }

            if (form.IsStatForm())
            {
                return "stat";
            }

            return null;
        }

        public static bool IsIonForm(this Form form)
        {
            return form.GroupId == 6 && form.FormatId == 2;
        }

        public static bool IsFNSForm(this Form form)
        {
            return form.GroupId == 1 || form.GroupId == 2;
        }

        public static bool IsNds2015Attachment(this Form form)
        {
            return form.GetBoolAttribute("nds2015Attachment") ?? false;
        }

        public static bool IsMvdForm(this Form form)
        {
            return form.GroupId == 22;
        }

        public static bool IsCznForm(this Form form)
        {
            return form.GroupId == 23;
        }

        public static bool IsNdsDeclaration(this Form form)
        {
            return form.GetBoolAttribute("isNdsDeclaration") ?? false;
        }

        public static bool IsNdsReport(this Form form)
        {
            return form.IsNdsDeclaration() || form.IsNds2015Attachment();
        }

        public static bool IsFssForm(this Form form)
        {
            // The isFss attribute lets a form outside group 19 count as FSS. This also affects
            // IsFssBenefit and GetFormVersion.
            return form.GroupId == 19 || (form.GetBoolAttribute("isFss") ?? false);
        }

        public static bool IsStatForm(this Form form)
        {
            // Group 4 is the group whose first match the resolver does not accept without its
            // version checks. The extra Id adds one form outside that group.
            return form.GroupId == 4 || form.Id == 1200101;
        }

        public static bool IsSomeWarrant(this Form form)
        {
            return form.IsWarrant() || form.IsRepresentationWarrant();
        }

        public static bool IsWarrant(this Form form)
        {
            return form.GroupId == 15 && form.FormatId == 1;
        }

        public static bool IsRepresentationWarrant(this Form form)
        {
            return form.GroupId == 15 && form.FormatId == 2;
        }

        public static bool Is2Ndfl(this Form form)
        {
            // GetGF zeroes the two variant digits, so 105701 becomes 105700 and every variant of
            // that group and format matches.
            return IdHelperCore.GetGF(form.Id) == 105700;
        }

        public static bool IsFssBenefit(this Form form)
        {
            return form.IsFssForm() && form.FormatId == 2;
        }

        public static string GetDocflowType(this Form form, bool onlyFromResources = true)
        {
            // Same pattern as GetFormsApiScenario: an explicit dcType wins, and derivation happens
            // only when onlyFromResources is false.
            if (form.Properties.TryGetValue("dcType", out var value) && !string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (onlyFromResources)
            {
                return null;
            }

            // Order matters here. IsFns534Form already covers group 1 forms other than
            // representations and applications, so a group 1 form whose ТипИнф is 'ТРЕБОВАНИЯ'
            // returns 'fns534-report' and never reaches IsDemand.
            if (form.IsFns534Form())
            {
                return "fns534-report";
            }

            if (form.IsIonForm())
            {
                return "fns534-ion";
            }

            if (form.IsRepresentation())
            {
                return "fns534-submission";
            }

            if (form.IsDemand())
            {
                return "fns534-demand";
            }

            if (form.IsApplication())
            {
                return "fns534-application";
            }

            if (form.IsStatForm())
            {
                return "stat-report";
            }

            if (form.IsPfrForm())
            {
                return "pfr-report";
            }

            if (form.IsFssForm())
            {
                return "fss-report";
            }

            if (form.IsOutgoingLetter())
            {
                return "fns534-letter";
            }

            if (form.IsIncomingLetter())
            {
                return "fns534-cu-letter";
            }

            if (form.IsZped())
            {
                return "pfr-ancillary";
            }

            if (form.IsSfrForm())
            {
                return "sfr-report";
            }

            return null;
        }

        public static bool IsFns534Form(this Form form)
        {
            // && binds tighter than ||, so group 2 always qualifies, while group 1 qualifies only
            // when it is neither a representation nor an application.
            return form.GroupId == 1 && !form.IsRepresentation() && !form.IsApplication() || form.GroupId == 2;
        }

        public static bool IsRepresentation(this Form form)
        {
            var value = form.Properties["ТипИнф"];
            return !string.IsNullOrEmpty(value) && value == "ПРЕДСТАВЛЕНИЯ";
        }

        public static bool IsApplication(this Form form)
        {
            // Compares ТипИнф exactly, including letter case.
            return form.Properties["ТипИнф"] == "ЭСНДСТСНП";
        }

        public static bool IsDemand(this Form form)
        {
            return form.Properties["ТипИнф"] == "ТРЕБОВАНИЯ";
        }

        public static bool IsPfrForm(this Form form)
        {
            return form.GroupId == 11;
        }

        public static bool IsSfrForm(this Form form)
        {
            return form.GroupId == 30;
        }

        public static string GetFormPrefix(this Form form)
        {
            return form.Properties["formPrefix"];
        }

        public static int[] GetFormRegions(this Form form, IClassification classification)
        {
            // The property lists GFV ids of other formats. The result is the union of their
            // regions without duplicates, so formats with regions 77,50 and 50,78 give 77, 50 and
            // 78.
            var regionalForms = form.Properties["possibility:regionalForms"];
            // A null property gives an empty array, and a non-numeric entry makes int.Parse throw.
            return regionalForms?.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .SelectMany(gfv => classification.GetFormat(gfv).GetRegions())
                .Distinct()
                .ToArray() ?? Array.Empty<int>();
        }

        public static bool IsLetter(this Form form)
        {
            return form.IsOutgoingLetter() || form.IsIncomingLetter();
        }

        public static bool IsOutgoingLetter(this Form form)
        {
            // Letters are matched by group and format, ignoring the variant digits.
            return IdHelperCore.GetGF(form.Id) == 2502000;
        }

        public static bool IsIncomingLetter(this Form form)
        {
            return IdHelperCore.GetGF(form.Id) == 2501900;
        }

        public static bool IsZped(this Form form)
        {
            return IdHelperCore.GetGF(form.Id) == 2503500;
        }

        public static bool IsSzvtd(this Form form)
        {
            return form.IsPfrForm() && form.FormatId == 38;
        }

        public static bool IsDemandResponse(this Form form)
        {
            return form.GetBoolAttribute("demandResponse") ?? false;
        }

        public static string GetFormVersion(this Form form)
        {
            if (form.IsFssForm())
            {
                // Each family reads its own version property and falls back to the second name
                // when the first one is null.
                return form.Properties["F4FORM_version"] ?? form.Properties["specVersion"];
            }
            if (form.IsFNSForm())
            {
                return form.Properties["ВерсФорм"] ?? form.Properties["ВерФОтч"];
            }

            if (form.IsStatForm())
            {
                return form.Properties["version"];
            }

            // МВД из реестра пихать требует, некоторые форматы не являются приложениями к описям и имеют в формате только "ВерсФорм"
            return form.Properties["ВерсФорм"] ?? form.Properties["ВерФОтч"];
        }

        public static string GetKnd(this Form form)
        {
            // A present but empty КНД is still returned. Индекс is tried only when КНД is absent.
            if (form.Properties.TryGetValue("КНД", out var knd))
            {
                return knd;
            }

            if (form.Properties.TryGetValue("Индекс", out var kfd))
            {
                return kfd;
            }

            return null;
        }

        internal static PeriodModifiersEnum GetPeriodModifiers(this Form form) =>
            EnumParser.TryParseEnum<PeriodModifiersEnum>(
                    form.Properties["period-modifiers"] ?? "0", out var periodModifiers)
                ? periodModifiers
                : PeriodModifiersEnum.NullPeriodModifier;

        internal static PeriodsEnum GetPeriods(this Form form) =>
            EnumParser.TryParseEnum<PeriodsEnum>(form.Properties["periods"], out var periods)
                ? periods
                : PeriodsEnum.NullPeriod;

        internal static bool IsCumulative(this Form form) =>
            (form.GetPeriodModifiers() & PeriodModifiersEnum.Cumulative) != 0;
    }
}
