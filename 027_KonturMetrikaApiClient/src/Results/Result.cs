namespace Kontur.Metrika.Results
{
    /// <summary>
    /// A value or an error text. A null error means success; default(Result) carries neither.
    /// </summary>
    public readonly struct Result<T>
    {
        private Result(T value, string error)
        {
            Value = value;
            Error = error;
        }

        public T Value { get; }
        public string Error { get; }

        public static Result<T> Successful(T value) => new Result<T>(value, null);

        public static Result<T> Failed(string error) => new Result<T>(default, error ?? string.Empty);

        public static implicit operator Result<T>(T value) => Successful(value);

        public void Deconstruct(out T value, out string error)
        {
            value = Value;
            error = Error;
        }
    }
}
