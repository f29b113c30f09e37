/*
 * Maps a chosen statistics form name to a region code, the schema loaded from the SchemaStore, a
 * type resolver and a scanner for the sender-info token. Every member switches on the same form
 * name. RegionCode and StatisticsSchemaName throw for a name they do not know.
 * CreateSenderInfoScaner instead falls back to a default field list.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class ScanerStatisticsFactory : IScanerStatisticsFactory
	{
		private readonly string allformsFormName;

		public ScanerStatisticsFactory(string allformsFormName, SchemaStore schemaStore)
		{
			this.allformsFormName = allformsFormName;
			// Reading StatisticsSchemaName here makes construction itself throw for any form name
			// outside the known list.
			SchemaFactory = schemaStore.GetSchemaFactory(StatisticsSchemaName);
		}

		public string RegionCode
		{
			get
			{
				// Form names ending in "_r74" give region "74"; the other listed names give "18".
				switch(allformsFormName)
				{
					case "stat_P1_0901001_2_00_r74":
					case "stat_P2_0902001_2_00_r74":
					case "stat_P3_0903001_2_00_r74":
					case "stat_P4_0904001_2_00_r74":
					case "stat_P5_0610001_2_00_r74":
						return "74";
					case "stat_P1_0610013_2_00":
					case "stat_P1_0610020_2_00":
					case "stat_P2_0617004_2_00":
					case "stat_P3_0608003_2_00":
					case "stat_P4_0606010_2_00":
					case "stat_P1_Month_0610013_2_00":
						return "18";
					default:
						throw new Exception("Выбрана неизвестная статистическая форма! (" + allformsFormName + ")");
				}
			}
		}

		private string StatisticsSchemaName
		{
			get
			{
				// Two names share one schema: "stat_P1_0610013_2_00" loads
				// "stat_P1_Month_0610013_2_00". The "_r74" forms use their own name as the schema
				// name.
				switch(allformsFormName)
				{
					case "stat_P1_0610013_2_00":
					case "stat_P1_Month_0610013_2_00":
						return "stat_P1_Month_0610013_2_00";
					case "stat_P1_0610020_2_00":
						return "stat_P1_0610020_2_00";
					case "stat_P2_0617004_2_00":
						return "stat_P2_0617004_2_00";
					case "stat_P3_0608003_2_00":
						return "stat_P3_0608003_2_00";
					case "stat_P4_0606010_2_00":
						return "stat_P4_0606010_2_00";
					case "stat_P1_0901001_2_00_r74":
					case "stat_P2_0902001_2_00_r74":
					case "stat_P3_0903001_2_00_r74":
					case "stat_P4_0904001_2_00_r74":
					case "stat_P5_0610001_2_00_r74":
						return allformsFormName;
					default:
						throw new Exception("Выбрана неизвестная статистическая форма! (" + allformsFormName + ")");
				}
			}
		}

		public SchemaFactory SchemaFactory { get; }

		/// <summary>
		/// The region picks the resolver: "74" builds one from the schema token nodes and the types
		/// base, while "18" needs neither. RegionCode throws for unknown names before this switch
		/// is reached.
		/// </summary>
		public StatisticsActivityTypeResolver CreateTypeResolver(IEnumerable<SchemaTreeNode> tokenNodesList, TypesBase typesBase)
		{
			switch(RegionCode)
			{
				case "74":
					return new StatisticsActivityTypeResolver74(tokenNodesList, typesBase);
				case "18":
					return new StatisticsActivityTypeResolver18();
				default:
					throw new Exception("Выбрана неизвестная статистическая форма!");
			}
		}

		/// <summary>
		/// Each case lists the requisite names whose values are joined, in this order, into the
		/// single SenderInfo token. The lists differ per form: the P1 "_r74" form uses "СООГУ",
		/// "СОАТО" and "СОЕИ" where the others use "ОКОГУ", "ОКАТО" and "ОКЕИ", and the P4 form has
		/// no "ОКОК".
		/// </summary>
		public IScaner CreateSenderInfoScaner(System.Xml.XmlElement formElement)
		{
			switch(allformsFormName)
			{
				case "stat_P4_0904001_2_00_r74":
					return new ScanerStatisticsSenderInfo(formElement, new[]
					{
						"ОКПО",
						"ОКОГУ",
						"ОКАТО",
						"ОКОНХ",
						"ОКВЭД",
						"ОКДП",
						"ОПФ",
						"КФС",
						"ТИП_ПРЕД",
						"ИНН",
						"ОКЕИ",
						"Наименование"
					});
				case "stat_P1_0901001_2_00_r74":
					return new ScanerStatisticsSenderInfo(formElement, new[]
					{
						"ОКПО",
						"СООГУ",
						"СОАТО",
						"ОКОНХ",
						"ОКВЭД",
						"ОКДП",
						"ОПФ",
						"КФС",
						"ТИП_ПРЕД",
						"ИНН",
						"СОЕИ",
						"ОКОК",
						"Наименование"
					});
				case "stat_P2_0902001_2_00_r74":
					return new ScanerStatisticsSenderInfo(formElement, new[]
					{
						"ОКПО",
						"ОКОГУ",
						"ОКАТО",
						"ОКОНХ",
						"ОКВЭД",
						"ОКДП",
						"ОПФ",
						"КФС",
						"ТИП_ПРЕД",
						"ИНН",
						"ОКЕИ",
						"ОКОК",
						"Наименование"
					});
				case "stat_P3_0903001_2_00_r74":
					return new ScanerStatisticsSenderInfo(formElement, new[]
					{
						"ОКПО",
						"ОКОГУ",
						"ОКАТО",
						"ОКОНХ",
						"ОКВЭД",
						"ОКДП",
						"ОПФ",
						"КФС",
						"ТИП_ПРЕД",
						"ИНН",
						"ОКЕИ",
						"ОКОК",
						"Наименование"
					});
				case "stat_P5_0610001_2_00_r74":
					return new ScanerStatisticsSenderInfo(formElement, new[]
					{
						"ОКПО",
						"ОКОГУ",
						"ОКАТО",
						"ОКОНХ",
						"ОКВЭД",
						"ОКДП",
						"ОПФ",
						"КФС",
						"ТИП_ПРЕД",
						"ИНН",
						"ОКЕИ",
						"ОКОК",
						"Наименование"
					});
				// Any other name, including the region 18 forms, gets the default list, which
				// equals the P2, P3 and P5 lists.
				default:
					return new ScanerStatisticsSenderInfoDefault(formElement);
			}
		}
	}
}
