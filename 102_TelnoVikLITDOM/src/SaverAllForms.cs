/*
 * Exports every data node with the default recursive walk, writing one line per lexeme in the form
 * lexeme:value.
 */
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// Класс сохранения в ASCII-формате
	/// </summary>
	public class SaverAllForms : Saver
	{
		protected override Step CreateWalk()
		{
			return CreateDataWalk();
		}

		protected override string FormatString(string lexeme, string value)
		{
			return lexeme + ":" + value;
		}
	}
}
