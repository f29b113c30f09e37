using System;
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM;

namespace TelnoVik.LIT.DOM
{
	///<summary>
	///Класс, предоставляющий описание типа данных в системе
	///Составной тип - содержит ссылки на другие DataType'ы, в случае проверки значения на соответствие составному типу
	///			проверяется поочередно на соответствие каждому из входящих типов
	///</summary>
	public class CompoundType : DataType
	{
		///<summary>
		///Конструктор
		///<param name="schemaTreeNode">секция в которой хранится информация о типе</param>
		///<param name="typesBase">ссылка на объект, содержащий всю совокупность типов</param>
		///</summary>
		public CompoundType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, true)
		{
			// errorLevels is kept parallel to types: index i is the level for a failure reported
			// against type i.
			foreach (var typeNode in schemaTreeNode.GetNodeList("type"))
			{
				var type = typesBase.GetType(typeNode.GetAttribute("name"));
				types.Add(type);
				var strErrorLevel = typeNode.GetAttribute("error_level");
				errorLevels.Add(strErrorLevel == "" ? type.ErrorLevel : ErrorLevel.Parse(strErrorLevel));
			}
		}

		///<summary>
		///Приводит объект к строке, которая используется в тегах (узлах XML)
		///<param name="value">объект для преобразования в строку</param>
		///<returns>строка, полуенная преобразованием объекта, переданного как параметр</returns>
		///</summary>
		public override string Object2String(object value)
		{
			// Picks the earliest type whose distance equals that of the last type, within 1e-7,
			// scanning backwards and stopping at the first mismatch.
			var minDistance = types[types.Count - 1].Distance(value);
			var minIndex = types.Count - 1;
			while (minIndex > 0 && Math.Abs(types[minIndex-1].Distance(value)-minDistance) < 0.0000001m)
				minIndex--;
			return types[minIndex].Object2String(value);
		}

		///<summary>
		///Приводит строку к объекту, который используется в DataModel
		///<param name="value">строка, полученная преобразованием объекта</param>
		///<returns>преобразованная строка, переданная как параметр</returns>
		///</summary>
		public override object String2Object(string value)
		{
			return types[FindAllowableTypeNumber(value).TypeNumber].String2Object(value);
		}

	    ///<summary>
	    ///Проверяет корректность значений
	    ///<param name="value">Проверяемая строка</param>
	    ///<returns>CheckResult объект с результатом проверки</returns>
	    ///</summary>
	    public override CheckResult Check(string value)
		{
			// Index 0 or -1 decides; note the search runs twice when the first type did not match.
			if (FindAllowableTypeNumber(value).TypeNumber != 0)
				return FindAllowableTypeNumber(value);
			return new CheckResult();
		}

		///<summary>
		///Сравнение типов на равенство
		///<param name="o">Тип, с которым производится сравнение</param>
		///</summary>
		///<returns>true - успешное сравнение, false - несравнимо или не равно</returns>
		public override bool Equals(object o)
		{
			if (o == null)
				return false;
			if (ReferenceEquals(this, o))
				return true;
			return Equals(o as CompoundType);
		}

		///<summary>
		///Сравнение на равенство
		///<param name="other">Тип, с которым производится сравнение</param>
		///</summary>
		///<returns>true - успешное сравнение, false - несравнимо или не равно</returns>
		public bool Equals(CompoundType other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			if (CanBeEmpty != other.CanBeEmpty || ErrorLevel != other.ErrorLevel)
				return false;
			if (types.Count != other.types.Count)
				return false;
			if (errorLevels.Count != other.errorLevels.Count)
				return false;
			for (var i = 0; i < types.Count; i++)
			{
				if (!types[i].Equals(other.types[i])) 
					return false;
				if (!errorLevels[i].Equals(other.errorLevels[i]))
					return false;
			}
			return true;
		}

		///<summary>
		///Возвращает минимальное расстояние до значения в любой из типов, входящих в в составной тип
		///<param name="obj">Объект для проверки на соответствие типу</param>
		///</summary>
		///<returns>Возвращается разница между переданным объектом и значением, к которому такой объект можно привести</returns>
		protected internal override decimal Distance(object obj)
		{
			var minDistance = types[types.Count - 1].Distance(obj);
			// The loop only walks indices and does not change the result, which is always the last
			// type's distance.
			for (var i = types.Count - 1; i > 0 && Math.Abs(types[i - 1].Distance(obj) - minDistance) < 0.0000001m; i--) ;
			return minDistance;
		}

		///<summary>
		///Приводит строку к стандартному формату для данного класса
		///<param name="value">строка для нормализации</param>
		///<returns>нормализованная строка</returns>
		///</summary>
		protected override string EmptylessNormalize(string value)
		{
			var allowableTypeNumber = FindAllowableTypeNumber(value).TypeNumber;
			// When no type accepts the value, the last type normalizes it.
			if (allowableTypeNumber >= 0)
				return types[allowableTypeNumber].Normalize(value);
			return types[types.Count - 1].Normalize(value);
		}

		///<summary>
		///Проверяет по каким типам проходит проверку указанное значение
		///<param name="value">строка для проверки</param>
		///<returns> индекс совпадающего компаунд-типа</returns>
		///</summary>
		private CompoundCheckResult FindAllowableTypeNumber(string value)
		{
			// On a match at index n, the description of the failure of type n-1 is returned along
			// with its level, for example a match at 2 carries type 1's message.
			var number = 0;
			var checkResult = new CheckResult();
			foreach (var type in types)
			{
				var result = type.Check(value);
				if (result.Succeeded)
					return new CompoundCheckResult(checkResult.Description, number, GetErrorLevel(number - 1));
				checkResult = result;
				number++;
			}
			return new CompoundCheckResult(checkResult.Description, -1, GetErrorLevel(number - 1));
		}

		private ErrorLevel GetErrorLevel(int typeNumber)
		{
			// -1 (match at the first type, or no match) maps to the last type's level.
			if (typeNumber < 0)
				typeNumber = types.Count - 1;
			return errorLevels[typeNumber];
		}

		///<summary>
		///Список типов, входящих в составной тип
		///</summary>
		private readonly List<DataType> types = new List<DataType>();

		///<summary>
		///Список уровней критичности ошибок, которые случаются в соответствующих типах
		///</summary>
		private readonly List<ErrorLevel> errorLevels = new List<ErrorLevel>();
	}
}
