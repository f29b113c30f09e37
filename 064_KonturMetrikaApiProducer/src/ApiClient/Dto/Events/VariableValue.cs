namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events
{
	/// <summary>
	/// A variable's value: a string for the plain types, a JSON tree for Json.
	/// </summary>
	public class VariableValue
	{
		public object Value { get; set; }
		public VariableType Type { get; set; }
	}

	public enum VariableType
	{
		String,
		Number,
		Uuid,
		Base64,
		Json
	}
}
