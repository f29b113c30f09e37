using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.FormsClassification.Exceptions;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification.Trash
{
    public class ClassificationTrash : IClassificationTrash
    {
        /// <summary>
        /// The warrant ids are compared exactly, so other variants of these formats do not count as
        /// warrants.
        /// </summary>
        public const int WarrantGfv = 1500101;//форма "Доверенность"
        public const int RepresentationWarrantGfv = 1500201;//форма "Доверенность представителя"

        private readonly IClassification classification;
        private readonly TrashContainer trashContainer;

        public ClassificationTrash(IClassification classification)
        {
            this.classification = classification;
            // All lookup tables are built once here from the form properties. Later changes to the
            // classification are not seen by this instance.
            trashContainer = AllformsFileNameReader.ReadFromFormProperties(this.classification);
        }

        /// <summary>
        /// Определяет ГФВ формы по имени файла в объединённой allforms
        /// </summary>
        /// <param name="allformsFileName">Имя файла в allforms</param>
        /// <returns>ГФВ формы</returns>
        public int GetGFV(string allformsFileName)
        {
            var AllFormsFilenameToGfv = trashContainer.AllFormsFilenameToGfv;

            // An unknown file name throws FormWithoutGfvException instead of returning 0. A null
            // name throws from the dictionary.
            if (!AllFormsFilenameToGfv.ContainsKey(allformsFileName))
            {
                throw new FormWithoutGfvException("Не удалось определить форму по allformsFileName='" + allformsFileName + "'");
            }
            return AllFormsFilenameToGfv[allformsFileName];
        }

        /// <summary>
        /// Определяет ГФВ формы по formCode
        /// </summary>
        /// <param name="formCode">formCode</param>
        /// <returns>ГФВ формы</returns>
        [Obsolete]
        public int GetGfvFromFormCode(string formCode)
        {
            var FormCodeToGfv = trashContainer.FormCodeToGfv;

            // An unknown form code throws FormWithoutGfvException. A null code throws from the
            // dictionary.
            if (!FormCodeToGfv.ContainsKey(formCode))
            {
                throw new FormWithoutGfvException("Не удалось определить форму по formCode='" + formCode + "'");
            }
            return FormCodeToGfv[formCode];
        }

        /// <summary>
        /// Определяет имя файла в объединённой allforms по ГФВ формы
        /// </summary>
        /// <param name="gfv">ГФВ формы</param>
        /// <returns>Имя файла в allforms</returns>
        public string GetFileName(int gfv)
        {
            return FindFileName(gfv);
        }

        /// <summary>
        /// Определяет formCode из списка allforms по ГФВ
        /// </summary>
        /// <param name="gfv">ГФВ</param>
        /// <returns>formCode</returns>
        public string GetAllformsFormCode(int gfv)
        {
            var code = FindAllformsFormCode(gfv);
            // Throws where FindAllformsFormCode would return null.
            if (code == null)
                throw new UnknownGFVException(gfv);
            return code;
        }

        /// <summary>
        /// Определяет formCode из списка allforms по ГФВ
        /// </summary>
        /// <param name="gfv">ГФВ</param>
        /// <returns>formCode</returns>
        /// <remarks>
        /// При невозможности определить formCode по ГФВ
        /// возвращается null
        /// </remarks>
        public string FindAllformsFormCode(int gfv)
        {
            var gfvToFormCode = trashContainer.GfvToFormCode;

            if (!gfvToFormCode.ContainsKey(gfv))
            {
                return null;
            }
            return gfvToFormCode[gfv];
        }

        /// <summary>
        /// Определяет имя файла в объединённой allforms по ГФВ формы
        /// </summary>
        /// <param name="gfv">ГФВ формы</param>
        /// <returns>Имя файла в allforms</returns>
        public string FindFileName(int gfv)
        {
            var gfvToAllForms = trashContainer.GfvToAllFormsFilename;
            // Returns null for an unknown id, while GetAllformsFormCode throws in the same case.
            return gfvToAllForms.ContainsKey(gfv) ? gfvToAllForms[gfv] : null;
        }

        /// <summary>
        /// Определение кодировки формата передачи
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        public System.Text.Encoding GetEncoding(int gfv)
        {
            // Format 3 decides before any "encoding" property, so that property is never read for
            // format 3 forms.
            if (IsFormat3(gfv))
            {
                // Code page 866 is returned without looking at the form. On .NET Core style
                // runtimes, code pages like this one are only available once a code pages provider
                // has been registered, and without it GetEncoding throws.
                return System.Text.Encoding.GetEncoding(866);
            }
            // Order matters: an empty or missing name gives UTF-8, then the special name
            // "utf-8-without-bom", then any name the runtime knows. A name the runtime rejects
            // falls back to UTF-8 instead of throwing.
            string encodingName = GetForm(gfv).Properties["encoding"];
            if (string.IsNullOrEmpty(encodingName))
            {
                return System.Text.Encoding.UTF8;
            }
            if (string.Equals(encodingName, "utf-8-without-bom", StringComparison.OrdinalIgnoreCase))
            {
                // The false argument stops a byte order mark from being written, which plain
                // Encoding.UTF8 would write.
                return new System.Text.UTF8Encoding(false);
            }
            try
            {
                return System.Text.Encoding.GetEncoding(encodingName);
            }
            catch (ArgumentException)
            {
                return System.Text.Encoding.UTF8;
            }
        }

        /// <summary>
        /// Определение кодировки формата передачи для xml файлов.
        /// С учетом соглашения, что третий формат мы представляем в 8-битной кодировке
        /// Для остальных эта функция вычисляет кодировку так же, как GetEncoding().
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        public System.Text.Encoding GetEncodingForXmlPresentment(int gfv)
        {
            // This check is repeated from GetEncoding, so format 3 gets code page 1251 here and
            // never the 866 that GetEncoding returns. Every other form gets exactly what
            // GetEncoding gives.
            if (IsFormat3(gfv))
            {
                return System.Text.Encoding.GetEncoding(1251);
            }
            return GetEncoding(gfv);
        }

        /// <summary>
        /// Определяет, включена ли обратная связь по форме с указанным идентификатором
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если обратная связь по форме включена</returns>
        public bool IsFeedbackEnabled(int gfv)
        {
            bool result;
            // TryParse leaves result false when the property is missing or is not "true" or
            // "False" in some letter case. The same applies to the flag readers below.
            bool.TryParse(GetForm(gfv).Properties["cf:feedbackEnabled"], out result);
            return result;
        }

        /// <summary>
        /// Определяет, доступны ли страницы конфетного тура для формы с указанным идентификатором
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если формлять доступны страницы конфетного тура для формы</returns>
        public bool IsCandyTourAvailable(int gfv)
        {
            bool result;
            bool.TryParse(GetForm(gfv).Properties["cf:candyTourAvailable"], out result);
            return result;
        }

        /// <summary>
        /// Определяет, нужно ли внедрить журнал из xml по форме с указанным идентификатором
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если нужно внедрить журнал xml по форме в квитанцию</returns>
        public bool IsEmbeddedLogEnabled(int gfv)
        {
            bool result;
            bool.TryParse(GetForm(gfv).Properties["cf:embeddedLogEnabled"], out result);
            return result;
        }

        /// <summary>
        /// Определяет, нужно ли отправлять указанную форму из Конфетки
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если нужно отправлять форму из Конфетки</returns>
        public bool IsSendFromCandy(int gfv)
        {
            bool result;
            bool.TryParse(GetForm(gfv).Properties["cf:sendFromCandy"], out result);
            return result;
        }

        /// <summary>
        /// Определяет, является ли форма формой ФНС (шлюз ИОН или ФНС)
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является формой ФНС</returns>
        public bool IsFSForm(int gfv)
        {
            // An explicit "isHlForm" flag wins over every rule below, so it can switch a form both
            // on and off. Without it, the first matching check returns true, and the checks only
            // ever add forms.
            var isHlForm = TryGetFormBoolAttribute(gfv, "isHlForm");
            if (isHlForm != null)
            {
                return (bool)isHlForm;
            }
            if (IsStatForm(gfv))
            {
                return true;
            }
            if (IsCbrfForm(gfv))
            {
                return true;
            }
            if (IsMvdForm(gfv))
            {
                return true;
            }
            if (IsCznForm(gfv))
            {
                return true;
            }
            if (IsFstForm(gfv))
            {
                return true;
            }
            if (IsIonForm(gfv))
            {
                return true;
            }
            if (IsAlcForm(gfv))
            {
                return true;
            }
            if (Is0409192(gfv))
            {
                return true;
            }
            if (IsFormat4(gfv))
            {
                return true;
            }
            if (IsFormat5(gfv))
            {
                return true;
            }
            if (IsFormat9(gfv))
            {
                return true;
            }
            if (IsCustomsForm(gfv))
            {
                return true;
            }
            if (IsFormat3InFS(gfv))
            {
                return true;
            }
            if (IsPfrForm(gfv))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Определяет, является ли форма формой ЦБРФ
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является формой ЦБРФ</returns>
        public bool IsCbrfForm(int gfv)
        {
            return GetForm(gfv).GroupId == 21;
        }

        /// <summary>
        /// Определяет, является ли форма формой МВД
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является формой МВД</returns>
        public bool IsMvdForm(int gfv)
        {
            return GetForm(gfv).IsMvdForm();
        }

        /// <summary>
        /// Определяет, является ли форма формой ЦЗН
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является формой ЦЗН</returns>
        public bool IsCznForm(int gfv)
        {
            return GetForm(gfv).IsCznForm();
        }

        /// <summary>
        /// Определяет, является ли форма справок 2-НДФЛ
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является справкой 2-НДФЛ</returns>
        public bool Is2Ndfl(int gfv)
        {
            // Every variant of GF 105700 counts.
            return IdHelperCore.GetGF(gfv) == 105700;
        }

        /// <summary>
        /// Определяет, является ли форма одной из разновидностей Доверенности, необходимой для по некоторым формам, согласно FNS534
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsSomeWarrant(int gfv)
        {
            return IsWarrant(gfv) || IsRepresentationWarrant(gfv);
        }

        /// <summary>
        /// Определяет, является ли форма доверенностью
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsWarrant(int gfv)
        {
            return gfv == WarrantGfv;
        }

        /// <summary>
        /// Определяет, является ли форма доверенностью представителя
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsRepresentationWarrant(int gfv)
        {
            return gfv == RepresentationWarrantGfv;
        }

        /// <summary>
        /// Определяет, является ли форма форматом 5
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsFormat5(int gfv)
        {
            return IsXmlFormWithVersion(gfv, "5");
        }

        /// <summary>
        /// Определяет, является ли форма форматом 4
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является форматом 4</returns>
        public bool IsFormat4(int gfv)
        {
            return IsXmlFormWithVersion(gfv, "4");
        }

        /// <summary>
        /// Определяет, является ли форма форматом 3
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является форматом 3</returns>
        public bool IsFormat3(int gfv)
        {
            return IsTxtFormWithVersion(gfv, "3");
        }

        /// <summary>
        /// Определяет, является ли форма форматом 2
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является форматом 2</returns>
        public bool IsFormat2(int gfv)
        {
            return IsTxtFormWithVersion(gfv, "2");
        }

        /// <summary>
        /// Определяет, является ли форма одной из таможенных форм
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является таможенной</returns>
        public bool IsCustomsForm(int gfv)
        {
            var ff = GetForm(gfv);
            // Group 18 alone is not enough. The form must also define "DocumentModeID", even if
            // its value is empty.
            return (ff.GroupId == 18) && ff.Properties.ContainsKey("DocumentModeID");
        }

        /// <summary>
        /// Определяет, отображать форму в открытой списке форм или нет
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форму следует отображать</returns>
        public bool IsImplementedForm(int gfv)
        {
            // Forms are shown unless they are explicitly flagged as not implemented.
            return GetFormBoolAttribute(gfv, "implemented", true);
        }

        /// <summary>
        /// Определяет, является ли форма формой стат. форм ФНС
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является формой стат. форм ФНС</returns>
        public bool IsFns534Form(int gfv)
        {
            return GetForm(gfv).IsFns534Form();
        }
        
        /// <summary>
        /// Определяет, является ли форма формой стат. форм ФНС
        /// </summary>
        /// <param name="form">Форма</param>
        /// <returns>true, если идентификатор формы является формой стат. форм ФНС</returns>
        public bool IsFns534Form(Form form)
        {
            return form.IsFns534Form();
        }

        /// <summary>
        /// Определяет, является ли форма формой 04091/92
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма является формой 04091/92</returns>
        public bool Is0409192(int gfv)
        {
            return gfv == 200401;
        }

        /// <summary>
        /// Определяет, является ли форма отчета о не ведении избранной деятельности малых либо больших предприятий.
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>всегда false</returns>
        public bool IsLargeSmallBuhStatForm(int gfv)
        {
            return false;
        }

        /// <summary>
        /// Определяет, является ли форма бухгалтерской статотчетности
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если форма входит в семейство бухгалтерской статотчетности</returns>
        public bool IsBuhStatForm(int gfv)
        {
            Form form = GetForm(gfv);
            return form.GroupId == 4 && form.FormatId == 8;
        }

        /// <summary>
        /// Определяет, является ли форма бухгалтерской статотчетности
        /// </summary>
        /// <param name="gf">Идентификатор формата заполненной формы</param>
        /// <returns>true, если форма входит в семейство бухгалтерской статотчетности</returns>
        public bool IsBuhStatFormat(int gf)
        {
            // This works on the id alone, so no form or format has to exist in the classification.
            return IdHelperCore.GetGroupId(gf) == 4 && IdHelperCore.GetFormatId(gf) == 8;
        }

        /// <summary>
        /// Определяет, является ли форма является бухгалтерской статотчетностью, которую требуется составлять
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если это бух стат. форма</returns>
        public bool IsBuhStatActualForm(int gfv)
        {
            return GetFormBoolAttribute(gfv, "isBuhStat", false);
        }

        /// <summary>
        /// Определяет, является ли форма стат. форм ФНС или Росаккредитацией
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsStatForm(int gfv)
        {
            return GetForm(gfv).IsStatForm();
        }

        /// <summary>
        /// Определяет, является ли форма формой вложения с двумя подписями в нем.
        /// Если выбрать типом подписи "Договор", "Лицо, действующее от имени организации на основании доверенности",
        /// то заголовок формы будет локгаться и поля сведения не будут отображены. 
        /// Для таких форм нужно фиксировать только указанный выше набор, но убирать заголовок формы
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма формой вложения с двумя подписями в нем</returns>
        public bool IsAttachmentWithTwoTitles(int gfv)
        {
            return GetForm(gfv).IsAttachmentWithTwoTitles();
        }

        /// <summary>
        /// Определяет, является ли форма формой ФНС
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма является формой ФНС</returns>
        public bool IsFNSForm(int gfv)
        {
            return GetForm(gfv).IsFNSForm();
        }

        /// <summary>
        /// Определяет, является ли форма является формой ИОН V2
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма является формой ИОН</returns>
        public bool IsSpirtForm(int gfv)
        {
            return GetForm(gfv).GroupId == 3;
        }

        /// <summary>
        /// Определяет, является ли форма формой квитанции о получении отчетности в ИОН V3 или выше
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsIonForm(int gfv)
        {
            return GetForm(gfv).IsIonForm();
        }

        /// <summary>
        /// Определяет, является ли форма формой Деклараций по алкогольной продукции
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма является формой по алкогольной продукции</returns>
        public bool IsAlcForm(int gfv)
        {
            return GetForm(gfv).GroupId == 7;
        }

        /// <summary>
        /// Определяет, является ли форма формой отчета розничной реализации алкогольной продукции
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма является формой отчета розничной реализации алкогольной продукции</returns>
        public bool IsRarForm(int gfv)
        {
            // Alcohol forms (group 7) with a format id above 1. Format 1 of that group is
            // excluded.
            return IsAlcForm(gfv) && GetForm(gfv).FormatId > 1;
        }

        /// <summary>
        /// Определяет, является ли форма формой ФСТ России
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма является формой ФСТ России</returns>
        public bool IsFstForm(int gfv)
        {
            return GetForm(gfv).GroupId == 5;
        }

        /// <summary>
        /// Определяет, является ли форма звязанной с Пенсионным фондом
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, ли форма звязанна с Пенсионным фондом</returns>
        public bool IsPfrForm(int gfv)
        {
            return GetForm(gfv).IsPfrForm();
        }

        /// <summary>
        /// Определяет, является ли форма звязанной с Пенсионным фондом
        /// </summary>
        /// <param name="form">Форма</param>
        /// <returns>true, ли форма звязанна с Пенсионным фондом</returns>
        public bool IsPfrForm(Form form)
        {
            return form.IsPfrForm();
        }

        /// <summary>
        /// Определяет, является ли форма звязанной с Соц. фондом РФ
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, ли форма звязанна с Соц. фондом РФ</returns>
        public bool IsSfrForm(int gfv)
        {
            return GetForm(gfv).IsSfrForm();
        }

        /// <summary>
        /// Определяет, является ли форма звязанной с Соц. фондом РФ
        /// </summary>
        /// <param name="form">Форма</param>
        /// <returns>true, ли форма звязанна с Соц. фондом РФ</returns>
        public bool IsSfrForm(Form form)
        {
            return form.IsSfrForm();
        }

        /// <summary>
        /// Определяет, является ли форма является приложением к налоговой декларации
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма является приложением к налоговой декларации</returns>
        public bool IsApplication(int gfv)
        {
            return GetForm(gfv).IsApplication() ;
        }

        public bool IsApplication(Form form)
        {
            return form.IsApplication();
        }

        /// <summary>
        /// Определяет, нужно ли проверять РНН на основании ИД отправителя
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>true, если форма требует проверки совпадения РНН в документе с РНН пользователя, отправившего данный документ</returns>
        public bool NeedsIdPolCheck(int gfv)
        {
            // An explicit "checkIdPol" flag overrides. Otherwise every form is checked except
            // alcohol (group 7), stat, FST (group 5) and Rpn forms.
            var needsCheckIdPol = TryGetFormBoolAttribute(gfv, "checkIdPol");
            if (needsCheckIdPol != null)
            {
                return (bool)needsCheckIdPol;
            }
            return !IsAlcForm(gfv) && !IsStatForm(gfv) && !IsFstForm(gfv) && !IsRpnForm(gfv);
        }

        /// <summary>
        /// Определяет, является ли форма формой ФСС РФ
        /// </summary>
        /// <param name="gfv">Идентификатор формы или формата</param>
        /// <returns>true, если форма является формой ФСС РФ</returns>
        public bool IsFssForm(int gfv)
        {
            return GetFormatOrForm(gfv).IsFssForm();
        }

        /// <summary>
        /// Определяет является ли формой для заполнения по ПОВЭД
        /// </summary>
        public bool IsPoved(int gfv)
        {
            Form form = GetFormatOrForm(gfv);
            return form.GroupId == 19 && form.FormatId == 3;
        }

        /// <summary> Признак того, что форма больше не подписывается и ее больше не требуется контролировать после изменений за </summary>
        public bool IsControlAndSendDepricated(int gfv)
        {
            return GetFormBoolAttribute(gfv, "controlAndSendDepricated", false);
        }

        /// <summary> Определяет, передаётся ли форма в МРИ: Нет - только в ИФНС </summary>
        public bool FormIsTransferedToMri(int gfv)
        {
            // Ion forms are transferred whatever their group. Otherwise only groups 1 to 3 and the
            // two warrant ids are.
            if (IsIonForm(gfv))
            {
                return true;
            }

            var groupId = GetForm(gfv).GroupId;
            return groupId == 1 || groupId == 2 || groupId == 3 || IsSomeWarrant(gfv);
        }

        /// <summary> При запросе XML-версии печатной формы, строка с полным именем файла, передается в заголовке ответа </summary>
        public bool IsNotRewriteIdFile(int gfv)
        {
            return gfv == 107802;
        }
        
        /// <summary>
        /// Определяет требует ли форма прикрепления доверенности
        /// </summary>
        /// <param name="gfv">код формы в числовом формате</param>
        public bool FormMayNeedSomeWarrant(int gfv)
        {
            // An explicit "needWarrant" flag overrides. Otherwise the answer is the same as
            // FormMayNeedARepresentationWarrant.
            var needWarrant = TryGetFormBoolAttribute(gfv, "needWarrant");
            if (needWarrant != null)
            {
                return (bool)needWarrant;
            }
            return FormMayNeedARepresentationWarrant(gfv);
        }

        /// <summary>
        /// Определяет требует ли форма прикрепления доверенности. Не требует, если нет, правда?
        /// </summary>
        /// <param name="gfv">код формы в числовом формате</param>
        /// <returns>Вернет false если это не отчетность или уже доверенность</returns>
        public bool FormMayNeedARepresentationWarrant(int gfv)
        {
            var form = GetForm(gfv);
            // True for groups 1, 2 or 10 in format 3, 4 or 5, unless the form is itself the
            // representation warrant or an NDS 2015 attachment. Ion forms are true whatever their
            // group or format.
            return ((form.GroupId == 1 ||
                     form.GroupId == 2 ||
                     form.GroupId == 10) && (IsFormat5(gfv) || IsFormat3(gfv) || IsFormat4(gfv)) &&
                    !IsRepresentationWarrant(gfv) && !IsNds2015Attachment(gfv)) || IsIonForm(gfv);
        }

        /// <summary>
        /// Получает код доверенности по идентификатору формы
        /// </summary>
        /// <param name="gfv">код формы в числовом формате</param>
        /// <param name="outGfv">сюда запишем код доверенности</param>
        /// <returns>истина если надо требовать доверенность, либо ложь</returns>
        public bool TryGetWarrantGfv(int gfv, out int outGfv)
        {
            // outGfv is reset to 0 first, so it holds 0 whenever false is returned. Both checks
            // must pass, which means a "needWarrant" flag set to true still gives false when the
            // representation rule does not hold. The only warrant returned is
            // RepresentationWarrantGfv.
            outGfv = 0;
            if (FormMayNeedSomeWarrant(gfv))
            {
                if (FormMayNeedARepresentationWarrant(gfv))
                {
                    outGfv = RepresentationWarrantGfv;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Определяет, является ли форма формой представителя
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsRepresentation(int gfv)
        {
            return GetForm(gfv).IsRepresentation();
        }
        
        /// <summary>
        /// Определяет, является ли форма формой представителя
        /// </summary>
        /// <param name="form">Форма</param>
        /// <returns></returns>
        public bool IsRepresentation(Form form)
        {
            return form.IsRepresentation();
        }

        /// <summary>
        /// Определяет, является ли форма извещением или сообщением как заявление ФНС
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsRepresentationLikeNormal(int gfv)
        {
            return GetFormBoolAttribute(gfv, "isRepresentationLikeFnsReport", false);
        }

        /// <summary>
        /// Определяет, является ли форма запросом налоговых данных
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsRepresentationLike_113600(int gfv)
        {
            return GetFormBoolAttribute(gfv, "isRepresentationLike_113600", false);
        }

        /// <summary>
        /// Определяет, является ли форма запросом сведений, составляющих налоговую тайну
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsRepresentationLike_TaxSecret(int gfv)
        {
            return GetFormBoolAttribute(gfv, "isRepresentationLike_TaxSecret", false);
        }

        /// <summary>
        /// Определяет, является ли форма формой представителя по учетным данным
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns></returns>
        public bool IsRepresentationInventory(int gfv)
        {
            int gf = IdHelperCore.GetGF(gfv);
            // Both formats match in every variant.
            return gf == 107400 || gf == 117600;
        }

        /// <summary>
        /// Определяет, является ли форма формой представителя по сделкам
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns></returns>
        public bool IsRepresentationDealings(int gfv)
        {
            return IdHelperCore.GetGF(gfv) == 107800;
        }

        /// <summary>
        /// Определяет, является ли форма формой входящего сообщения о получении ЭСНДСТСНП
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns></returns>
        public bool IsEsndsnp(int gfv)
        {
            var typeInf = GetForm(gfv).Properties["ТипИнф"];
            // The null or empty check is redundant next to the equality test, but it is harmless.
            return !string.IsNullOrEmpty(typeInf) && typeInf == "ЭСНДСТСНП";
        }

        /// <summary>
        /// Определяет, является ли форма формой представителя по СНП
        /// </summary>
        public bool IsRepresentationBehavior(int gfv)
        {
            // Representations by dealings (GF 107800) are excluded, while Esndsnp forms count even
            // if they are not representations.
            return IsEsndsnp(gfv) || (IsRepresentation(gfv) && !IsRepresentationDealings(gfv));
        }

        /// <summary>
        /// Определяет, является ли форма формой бухгалтерской отчетности
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsBuhOtch(int gfv)
        {
            // Decided from the id alone, with no lookup in the classification.
            return IdHelperCore.GetGroupId(gfv) == 2;
        }

        /// <summary>
        /// Требуется ли трансформация ссылок формы перед отображением (например на форме "ІН003001UA Інформаційна карта страхувальника")
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>True, если требуется</returns>
        /// Получает из формоописательNeedTransformBeforePrint
        public bool FormNeedTransformBeforePrint(int gfv)
        {
            return GetFormBoolAttribute(gfv, "needTransformBeforePrint", false);
        }

        /// <summary>
        /// Есть ли у формы вложения
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>True, если есть</returns>
        /// Может быть это можно получить из списка вложений с кодом [attachmentsCode] текущее значение -  (AllFormsAttachmentsCode), Проверить это свойство в организациях если None то и в формоописательHasAttachments
        public bool FormHasAttachments(int gfv)
        {
            return GetFormBoolAttribute(gfv, "hasAttachments", false);
        }

        /// <summary>
        /// Определяет тип информации отправляемой на сервер (ОТЧЕТНОСТЬНП, ПОДПИСАНТ и т.д.)
        /// Получает из формоописательТипИнф
        /// В организациях поле doTypeInf - сохранить тип инф.
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>Тип информации</returns>
        public string GetTypeInf(int gfv)
        {
            // A missing "ТипИнф" defaults to "ОТЧЕТНОСТЬНП". An empty string is returned as it
            // stands.
            return GetForm(gfv).Properties["ТипИнф"] ?? "ОТЧЕТНОСТЬНП";
        }

        public ContentType GetContentType(int gfv)
        {
            var form = GetForm(gfv);
            string type = form.Properties["contentType"];
            // An empty or missing value, or a name that is not a ContentType member, gives
            // Unknown. Enum.Parse here is case-sensitive and also accepts numeric strings.
            if (string.IsNullOrEmpty(type))
            {
                return ContentType.Unknown;
            }
            try
            {
                return (ContentType)Enum.Parse(typeof(ContentType), type);
            }
            catch (ArgumentException)
            {
                return ContentType.Unknown;
            }
        }

        /// <summary>
        /// Получить название формы по GFV. GF все так же возвращелется как название формата
        /// </summary>
        public string GetFormName(int gfv)
        {
            // An id that equals its own GF is a format id, so the name comes from the format. A
            // filled form id returns the name of the form.
            if (IdHelperCore.GetGF(gfv) == gfv)
            {
                return classification.GetFormat(gfv).Name;
            }
            return GetForm(gfv).Name;
        }

        /// <summary>
        /// Есть ли в форме поля которые заполняются реквизитами отправителся или получателя, за исключением полей адресов.
        /// </summary>
        public bool IsFormWithEditableRequisitesInside(int gfv)
        {
            return IsIonForm(gfv)
                || RequisitesInRepresentation(gfv)
                || RequisitesInTaxForms(gfv)
                || RequisitesInBankForms(gfv)
                || IfnsKppInForms(gfv)
                || IsNotificationBank(gfv);
        }

        /// <summary> Нужно ли валиться при поиске в мс рдл по отчетности, если в инн неверно указано 12 цифр </summary>
        public bool NeedSPPFDCheck(int gfv)
        {
            var form = GetForm(gfv);
            var needsCheckSPPFD = form.GetBoolAttribute("needSPPFDCheck");
            if (needsCheckSPPFD != null)
            {
                return (bool)needsCheckSPPFD;
            }
            // An explicit "needSPPFDCheck" flag overrides. Otherwise group 2 always needs the
            // check, and group 1 needs it unless the form is a representation or an NDS 2015
            // attachment.
            return (form.GroupId == 1 && !IsRepresentation(gfv) && !IsNds2015Attachment(gfv)) || (form.GroupId == 2);
        }

        /// <summary>
        /// Нужна ли проверка паспортных данных перед выдачей квитанции о получении
        /// </summary>
        public bool NeedPopdCheck(int gfv)
        {
            var needsCheckPopd = GetForm(gfv).GetBoolAttribute("needPopdCheck");
            // A missing flag counts as false, the same as GetFormBoolAttribute(gfv, name, false).
            return needsCheckPopd != null && needsCheckPopd.Value;
        }

        public bool IsFormat3InFS(int gfv)
        {
            return GetFormBoolAttribute(gfv, "isFormat3InHl", false);
        }

        public bool FufIsTxtFormat(int gfv)
        {
            return IsFormat3InFS(gfv);
        }

        /// <summary>
        /// Запрещена ли отправка формы
        /// </summary>
        /// <param name="gfv">Идентификатор заполненной формы</param>
        /// <returns>true, если отправка данного файла запрещена</returns>
        /// В формоописателе отображается как draft-info:sendForbidden.
        /// Не влияет на чек-листы, т.е. и доверенность и представление можно отправить.
        /// И форма проходит онлайн-контроль.
        public bool SendForbidden(int gfv)
        {
            // Only the text "true", in any letter case, forbids sending. A missing value or any
            // other text allows it.
            return string.Equals(GetForm(gfv).Properties["draft-info:sendForbidden"], "true", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Определяет, является ли форма запросом для обесшуме
        /// </summary>
        /// <param name="gfv"></param>
        /// <returns></returns>
        public bool IsRepresentationCrazy(int gfv)
        {
            return GetFormBoolAttribute(gfv, "isRepresentationLike_109500", false);
        }

        /// <summary>
        /// Определяет, является ли форма запросом о ликвидированной организации
        /// </summary>
        public bool IsLiquidateOrg(int gfv)
        {
            int variantId = IdHelperCore.GetVariantId(gfv);
            int gf = IdHelperCore.GetGF(gfv);

            if (gfv == 101412 || gfv == 101413 || gfv == 101414)
            {
                return true;
            }
            if (gfv == 102707 || gfv == 102708 || gfv == 102709)
            {
                return true;
            }
            if (gfv == 104202 || gfv == 104203)
            {
                return true;
            }
            // This matches every variant of format 104600 above 6, so for example 104607 is true
            // and 104606 is false. The other branches list exact ids.
            if (gf == 104600 && variantId > 6)
            {
                return true;
            }
            if  (gfv == 104707 || gfv == 104708 || gfv == 104811 || gfv == 104810 || gfv == 105103 || gfv == 105102 
                || gfv == 105303 || gfv == 105302 || gfv == 105605 || gfv == 105604)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Определяет, может ли форма иметь корректирующие версии
        /// </summary>
        /// <param name="form">Форма, для которой нужна проверка</param>
        /// <returns>True, если форма может иметь корректирующие версии</returns>
        public bool FormMayHaveCorrections(Form form)
        {
            // The "form-modifiers" property is parsed as a bit string of FormModifiersEnum, and
            // the answer is whether the Corrections bit is set. The message is the format string
            // used when parsing fails.
            var flags = form.Properties["form-modifiers"].ParseEnumFromBitsString<FormModifiersEnum>("Not able to parse form modifiers from string '{0}'", false);
            return (flags & FormModifiersEnum.Corrections) != 0;
        }

        /// <summary>
        /// Определяет, может ли форма иметь корректирующие версии
        /// </summary>
        /// <param name="gfv">Идентификаторформы</param>
        /// <returns>True, если форма может иметь корректирующие версии</returns>
        public bool FormMayHaveCorrections(int gfv)
        {
            var form = GetForm(gfv);
            return FormMayHaveCorrections(form);
        }

        /// <summary>
        /// Есть ли шаблоны у формы. Шаблоны - это печатные формы для xml формата для ion форм и 3 формата для остальных.
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns>True, если есть</returns>
        public bool IsFormHasTemplates(int gfv)
        {
            // An explicit "hasTemplates" flag overrides. Otherwise only Ion forms have templates.
            var hasTemplates = TryGetFormBoolAttribute(gfv, "hasTemplates");
            if (hasTemplates != null)
            {
                return (bool) hasTemplates;
            }
            return IsIonForm(gfv);
        }

        /// <summary>
        /// В представительстве (форма 1700610) есть поля, которые нужны для отправки
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns></returns>
        public bool RequisitesInRepresentation(int gfv)
        {
            return GetFormBoolAttribute(gfv, "requisitesInRepresentation", false);
        }

        /// <summary>
        /// В налоговых формах есть реквизиты отправителя
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns></returns>
        public bool RequisitesInTaxForms(int gfv)
        {
            return GetFormBoolAttribute(gfv, "requisitesInTaxForms", false);
        }

        /// <summary>
        /// В банковских формах есть реквизиты отправителя
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <returns></returns>
        public bool RequisitesInBankForms(int gfv)
        {
            return GetFormBoolAttribute(gfv, "requisitesInBankForms", false);
        }

        /// <summary>
        /// Определяет, является ли форма заявкой НП на предоставление решения о привлеч.  к ответ.
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        public bool IsRpnForm(int gfv)
        {
            // Group 17 with a format id above 1. Format 1 of that group does not count.
            return IdHelperCore.GetGroupId(gfv) == 17 && IdHelperCore.GetFormatId(gfv) > 1;
        }

        public bool IfnsKppInForms(int gfv)
        {
            int variantId = IdHelperCore.GetVariantId(gfv);
            int gf = IdHelperCore.GetGF(gfv);
            // These two formats match in every variant.
            switch (gf)
            { 
                case 107600://заливк контрагента
                    return true;
                case 108100://сообщение об устранении ошибок
                    return true;
            }
            // && binds tighter than ||, so each GF is paired with its own variant limit: 104600
            // needs a variant above 8, while 105100 and 105300 need one above 2.
            return gf == 104600 && variantId > 8 ||
                   gf == 105100 && variantId > 2 ||
                   gf == 105300 && variantId > 2;
        }

        public bool SwitchOrganizationOnlyInn(int gfv)
        {
            // FSS forms always switch by INN only. Other forms depend on the "hasOnlyInn" flag,
            // which defaults to false.
            if (IsFssForm(gfv))
            {
                return true;
            }
            return GetFormBoolAttribute(gfv, "hasOnlyInn", false);
        }

        public bool IsReportWithPayerInnKpp(int gfv)
        {
            // Every form except stat forms and NDS 2015 attachments.
            return !IsStatForm(gfv) && !IsNds2015Attachment(gfv);
        }

        /// <summary>
        /// Определяет, является ли форма приложением декларации по НДС 2015
        /// </summary>
        public bool IsNds2015Attachment(int gfv)
        {
            var format = GetFormatOrForm(gfv);
            return format.IsNds2015Attachment();
        }

        /// <summary>
        /// Определяет, является ли форма декларацией по НДС 2015
        /// </summary>
        public bool IsNdsDeclaration(int gfv)
        {
            var format = GetFormatOrForm(gfv);
            return format.IsNdsDeclaration();
        }

        /// <summary>
        /// Определяет, является ли форма отчетом по НДС
        /// </summary>
        public bool IsNdsReport(int gfv)
        {
            var format = GetFormatOrForm(gfv);
            return format.IsNdsReport();
        }

        /// <summary>
        /// Определяет, является ли форма ответом на запрос
        /// </summary>
        public bool IsDemandResponse(int gfv)
        {
            var format = GetFormatOrForm(gfv);
            return format.IsDemandResponse();
        }

        /// <summary>
        /// Определяет, является ли форма сообщением от банка
        /// </summary>
        public bool IsNotificationBank(int gfv)
        {
            return IsNotificationBank(GetForm(gfv));
        }

        /// <summary>
        /// Определяет, является ли форма сообщением от банка
        /// </summary>
        public bool IsNotificationBank(Form form)
        {
            var typeInf = form.Properties["ТипИнф"];
            return !string.IsNullOrEmpty(typeInf) && typeInf == "УВЕДОМЛЕНИЕ";
        }

        /// <summary>
        /// Возвращает гфв формы по имени файла шаблона этой формы
        /// </summary>
        public int GetGfvByFormFileName(string templateName)
        {
            // Underscores and dots are removed from both names, then the simplified key must occur
            // inside the simplified template name. The id is returned only when exactly one key
            // matches. No match, or several matches, gives 0 and not an exception.
            var templates = trashContainer.AllFormsFilenameToGfv.Where(formFileName => IsSame(formFileName.Key, templateName)).ToList();
            return templates.Count == 1 ? templates[0].Value : 0;
        }

        public bool CanEdit(int gfv)
        {
            // Any non-empty "editors" value allows editing.
            return !string.IsNullOrEmpty(GetForm(gfv).Properties["editors"]);
        }

        public string GetEditingMessage(int gfv)
        {
            return GetForm(gfv).Properties["possibility:editingMessage"];
        }

        public bool CanSend(int gfv)
        {
            // Sending is allowed unless it is explicitly disabled.
            return GetFormBoolAttribute(gfv, "possibility:sending", true);
        }

        public string GetSendingMessage(int gfv)
        {
            return GetForm(gfv).Properties["possibility:sendingMessage"];
        }

        public bool HasNoRepresentativeByFormat(int gfv)
        {
            return GetFormBoolAttribute(gfv, "hasNoRepresentativeByFormat", false);
        }

        /// <summary>
        /// Пути, которые не нужно выводить при чтении свойств из xml
        /// </summary>
        public string[] GetStoppedPathsForPropertiesReader(int gfv)
        {
            // Values are separated by "|". A missing property gives an empty array, not null.
            return GetForm(gfv).Properties["properties-reader:stopped-paths"]?.Split(new[] { '|' }) ?? new string[0];
        }

        /// <summary>
        /// Определяет, нужно ли заполнять данные о представителе
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <param name="prPodp">Способ подписания</param>
        public bool FormWithRepresentative(int gfv, string prPodp)
        {
            // prPodp is compared as a string code. "2" needs a representative unless the form is
            // like 113600 or a tax secret request. Group 2 and normal representations need one for
            // "4" and "5". Crazy representations need one for "4" and "6". Forms like 113600 need
            // one for "3". Any other code gives false.
            return ((prPodp == "2"
                        && !IsRepresentationLike_113600(gfv)
                        && !IsRepresentationLike_TaxSecret(gfv)
                    )
                    ||
                     ((IdHelperCore.GetGroupId(gfv) == 2
                           || IsRepresentationNormal(gfv))
                      && (prPodp == "4"
                          || prPodp == "5"))
                    || (IsRepresentationCrazy(gfv)
                        && (prPodp == "4"
                           || prPodp == "6")
                      )
                    || (IsRepresentationLike_113600(gfv) && prPodp == "3"));
        }

        /// <summary>
        /// Определяет, нужно ли заполнять данные о руководителе.
        /// На данный момент необходимо для представителей и менеджеров.
        /// </summary>
        /// <param name="gfv">Идентификатор формы</param>
        /// <param name="prPodp">Способ подписания</param>
        public bool NeedBossName(int gfv, string prPodp)
        {
            // Mirrors FormWithRepresentative: "1" always needs the boss name. Group 2 and normal
            // representations need it for "3". Crazy representations need it for "3" and "5".
            // Forms like 113600 and tax secret requests need it for "2".
            return ((prPodp == "1")
                    ||
                     ((IdHelperCore.GetGroupId(gfv) == 2 
                           || IsRepresentationNormal(gfv))
                    && (prPodp == "3"))
                    || (IsRepresentationCrazy(gfv) 
                        && (prPodp == "3" 
                           || prPodp == "5")
                      )
                    || (((IsRepresentationLike_113600(gfv)
                            || IsRepresentationLike_TaxSecret(gfv))
                        && prPodp == "2")));
        }

        public int? GetDaysInMonth(int year, int month)
        {
            // Out of range values give null instead of the exception that DateTime.DaysInMonth
            // would throw. For example, (2024, 2) gives 29 and (2023, 13) gives null.
            if (year < 1 || year > 9999 || month < 1 || month > 12)
            {
                return null;
            }
            return DateTime.DaysInMonth(year, month);
        }

        public IEnumerable<Form> GetFormsByFileNameWithPrefix(string fileName)
        {
            // Every form whose "formPrefix" is a case-sensitive, ordinal-culture prefix of the
            // file name is returned, so several forms can match. Forms with no prefix are skipped.
            // The file name must not be null.
            return classification.Forms.Where(p => 
            {
                string prefix = p.Value.Properties["formPrefix"];
                return prefix != null && fileName.StartsWith(prefix, StringComparison.InvariantCulture);
            }).Select(p => p.Value);
        }
        /// <summary>
        /// Новый метод для поиска по префиксу
        /// НЕ ИСПОЛЬЗОВАТЬ ПОКА
        /// </summary>
        public IEnumerable<int> GetGFByFileNameWithPrefix(string fileName)
        {
            //Ищем все формы по префиксу
            var forms = GetFormsByFileNameWithPrefix(fileName);

            // Matching forms are reduced to their GF and duplicates are removed, so several
            // variants of one format give one id.
            var result = forms.Select(f => IdHelperCore.GetGF(f.Id)).Distinct();
            return result;
        }

        public bool IsFormat9(int gfv)
        {
            return IsXmlFormWithVersion(gfv, "9");
        }

        private bool IsXmlFormWithVersion(int gfv, string version)
        {
            return IsFnsFormWithVersion(GetForm(gfv), "ВерсФорм", version);
        }

        /// <summary>
        /// Group 3 keeps its version in "ВерсФорм" and must have it, because a missing value throws
        /// instead of returning false. Other groups use "ВерФОтч" and go through the group filter
        /// above.
        /// </summary>
        private bool IsTxtFormWithVersion(int gfv, string version)
        {
            var form = GetForm(gfv);
            if (form.GroupId == 3)
            {
                return (form.Properties["ВерсФорм"] ??
                        throw new Exception($"ВерсФорм os not defined for {gfv}")).
                    StartsWith(version);
            }
            return IsFnsFormWithVersion(form, "ВерФОтч", version);
        }

        /// <summary>
        /// Only groups 1, 2, 10, 15 and 666 can carry a format version here. Every other group is
        /// false whatever the property says, so a form outside these groups never counts as format
        /// 2, 3, 4, 5 or 9.
        /// </summary>
        private bool IsFnsFormWithVersion(Form form, string propertyName, string version)
        {
            if (form.GroupId != 1 &&
                form.GroupId != 2 &&
                form.GroupId != 10 &&
                form.GroupId != 15 &&
                form.GroupId != 666)
            {
                return false;
            }
            var formatVersion = form.Properties[propertyName];
            // This is a prefix match on the version string, so version "5" also matches "5.01" and
            // any longer value that begins with "5". A missing property gives false.
            return formatVersion != null && formatVersion.StartsWith(version);
        }

        /// <summary>
        /// Containment runs one way only: the allforms key must be inside the template name. A
        /// longer template name such as "abc_v2.xml" can therefore still match the key "abc".
        /// </summary>
        private bool IsSame(string formFileName, string templateName)
        {
            var simple = SimplifyFileName(formFileName);
            var template = SimplifyFileName(templateName);
            return template.Contains(simple);
        }

        /// <summary>
        /// Matching ignores "_" and ".", so "a_b.c" and "abc" simplify to the same text.
        /// </summary>
        private static string SimplifyFileName(string fileName)
        {
            return fileName.Replace("_", "").Replace(".", "");
        }

        private Form GetForm(int gfv)
        {
            return classification.GetForm(gfv);
        }

        private Form GetFormat(int gf)
        {
            return classification.GetFormat(gf);
        }

        /// <summary>
        /// An id that equals its own GF is treated as a format id and read with GetFormat. Anything
        /// else is read as a filled form, so methods built on this accept either kind of id.
        /// </summary>
        private Form GetFormatOrForm(int id)
        {
            return IdHelperCore.GetGF(id) == id ? GetFormat(id) : GetForm(id);
        }

        /// <summary>
        /// Получает из формоописателя указанное свойство (true | false)
        /// </summary>
        /// <param name="gfv">ID формы</param>
        /// <param name="name">Имя свойства</param>
        /// <param name="defaultValue">Значение, если свойство не найдено</param>
        /// <returns>Свойство или defaultValue, если его нет</returns>
        private bool GetFormBoolAttribute(int gfv, string name, bool defaultValue)
        {
            return TryGetFormBoolAttribute(gfv, name) ?? defaultValue;
        }

        /// <summary>
        /// Reads a flag from the format when the decimal id ends in "00" (105700 looks in the
        /// format, 105701 in the form), and from the form otherwise. Null means the flag is not
        /// set, so callers can fall back to rules of their own.
        /// </summary>
        private bool? TryGetFormBoolAttribute(int gfv, string name)
        {
            // This test is on the decimal text of the id, not on IdHelperCore.GetGF, so it can
            // differ from GetFormatOrForm below. Change both together or neither.
            return (gfv.ToString().EndsWith("00") ? GetFormat(gfv) : GetForm(gfv)).GetBoolAttribute(name);
        }

        /// <summary>
        /// A normal representation is a representation that is none of the three special kinds:
        /// like a report, crazy, or like 113600. Tax secret forms are not excluded here.
        /// </summary>
        private bool IsRepresentationNormal(int gfv)
        {
            return IsRepresentation(gfv) && !IsRepresentationLikeNormal(gfv) &&
                   !IsRepresentationCrazy(gfv) && !IsRepresentationLike_113600(gfv);
        }
    }
}
