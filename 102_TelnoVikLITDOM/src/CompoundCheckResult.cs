namespace TelnoVik.LIT.DOM
{
	///<summary>
	///Результат проверки составного типа(CompoundType)
	///</summary>
	public class CompoundCheckResult : CheckResult
	{
		///<summary>
		///Конструктор для неуспешного результата проверки
		///</summary>
		///<param name="description">описание результата</param>
		///<param name="typeNumber">индекс типа, соответствовавшего переданой строке и используемогго для нормализации и преобразования в объект</param>
		///<param name="errorLevel">степень критичности ошибки</param>
		public CompoundCheckResult(string description, int typeNumber, ErrorLevel errorLevel)
			: base(false, description, errorLevel)
		{
			TypeNumber = typeNumber;
		}

		///<summary>
		///индекс типа, соответствовавшего переданой строке и используемогго для нормализации и преобразования в объект
		///</summary>
		public int TypeNumber { get; private set; }
	}
}
