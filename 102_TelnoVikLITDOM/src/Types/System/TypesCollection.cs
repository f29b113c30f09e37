/*
 * Maps the "type" attribute of a schema node to a BaseType subclass and creates it by reflection,
 * falling back to DefaultType.
 */
using System;
using System.Collections;
using System.Linq;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.НДФЛ2;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class TypesCollection
	{
		public TypesCollection()
		{
			// Hashtable.Add throws on a duplicate key, so each name is registered only once.
			// Lookups are case-sensitive.
			types = new Hashtable();
			types.Add("sys:string", typeof(StringType));
			types.Add("sys:decimal", typeof(DecimalType));
			types.Add("sys:guid", typeof(GuidType));
			types.Add("sys:ИННФЛ", typeof(InnflType));
			types.Add("sys:ИННЮЛ", typeof(InnulType));
			types.Add("sys:КПП", typeof(KppType));
			types.Add("sys:date", typeof(DateType));
			types.Add("sys:dictionary", typeof(DictionaryType));
			types.Add("sys:month", typeof(MonthType));
			types.Add("sys:year", typeof(YearType));
			types.Add("sys:IdPol", typeof(IdPolType));
			types.Add("sys:ОКАТО", typeof(OkatoType));
			types.Add("sys:identityCard", typeof(IdentityCardType));
			types.Add("sys:address", typeof(AddressType));
			types.Add("sys:choice", typeof(ChoiceType));
			types.Add("ИстДох", typeof(ИстДох));
			types.Add("СГДНалПер", typeof(СГДНалПер));
			types.Add("СГДНалПер2006", typeof(СГДНалПер2006));
			types.Add("ИнфЧаст", typeof(ИнфЧаст));
			types.Add("Доходы", typeof(Доходы));
			types.Add("СтандИмущВычет", typeof(СтандИмущВычет));
			types.Add("Ставка", typeof(Ставка));
			types.Add("Ставка2005", typeof(Ставка2005));
			types.Add("Данные_о_налогоплательщиках", typeof(Данные_о_налогоплательщиках));
			types.Add("Данные_о_налогоплательщике", typeof(Данные_о_налогоплательщике));
			types.Add("sys:identityCard2006", typeof(IdentityCardType2006));
			types.Add("ФизЛицо", typeof(ФизЛицо));
		}

		public BaseType GetItem(SchemaTreeNode schemaTreeNode)
		{
			var type = schemaTreeNode.GetAttribute("type");
			if ( types.Contains(type) )
				return (BaseType)Activator.CreateInstance((Type)types[type], schemaTreeNode);
			// Any type name not in the table, including one with a different case, gets
			// DefaultType.
			return (BaseType)Activator.CreateInstance(typeof(DefaultType), schemaTreeNode);
		}

		private readonly Hashtable types;
	}
}
