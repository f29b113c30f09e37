namespace TelnoVik.LIT.DOM
{
	///<summary>
	///Результат проверки значения на соответствие типу
	///</summary>
	public class CheckResult
	{
		///<summary>
		///Конструктор результата успешной проверки
		///</summary>
		public CheckResult()
		{
			Succeeded = true;
			Description = "";
			// The level is set even on success, so it must not be read as meaningful when
			// Succeeded is true.
			ErrorLevel = ErrorLevel.Error;
		}

		///<summary>
		///Конструктор результата неудачной проверки
		///</summary>
		///<param name="description">описание результата</param>
		///<param name="errorLevel">степень критичности</param>
		public CheckResult(string description, ErrorLevel errorLevel)
		{
			Succeeded = false;
			Description = description;
			ErrorLevel = errorLevel;
		}

		///<summary>
		///Конструктор результата неудачной проверки
		///</summary>
		///<param name="description">описание результата</param>
		///<param name="value">значение, не прошедшее проверку</param>
		///<param name="errorLevel">степень критичности</param>
		public CheckResult(string description, string value, ErrorLevel errorLevel)
			: this(description + " (Значение: \"" + value + "\")", errorLevel)
		{
		}

		///<summary>
		///Конструктор индетичный всем наследникам с полями,
		///позволяющий организовать конструктор его наследников
		///</summary>
		///<param name="succeeded">значение true - результат проверки успешен</param>
		///<param name="description">описание результата</param>
		///<param name="errorLevel">степень критичности</param>
		protected CheckResult(bool succeeded, string description, ErrorLevel errorLevel)
		{
			Succeeded = succeeded;
			Description = description;
			ErrorLevel = errorLevel;
		}

		///<summary>
		///Проверка результатов - значение true - все верно
		///</summary>
		public bool Succeeded { get; private set; }

		///<summary>
		///Описание результатов
		///</summary>
		public string Description { get; private set; }

		///<summary>
		///Степень критичности ошибки
		///</summary>
		public ErrorLevel ErrorLevel { get; private set; }

		///<summary>
		///Результат успешной проверки
		///</summary>
		public static CheckResult Success { get { return new CheckResult(); } }
	}
}
