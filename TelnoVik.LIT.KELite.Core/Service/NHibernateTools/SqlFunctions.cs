namespace TelnoVik.LIT.KELite.Core.Service.NHibernateTools
{
    /// <summary>A function of one argument applied to a field before it is compared, such as UPPER.</summary>
    public abstract class ScalarSqlFunction
    {
        protected ScalarSqlFunction(string name)
        {
            Name = name;
        }

        /// <summary>The function's name in the query language.</summary>
        public string Name { get; }

        /// <summary>The function applied to a property path of the query.</summary>
        public string Apply(string argument) => Name + "(" + argument + ")";

        public override bool Equals(object obj) => obj is ScalarSqlFunction other && other.GetType() == GetType() && other.Name == Name;

        public override int GetHashCode() => Name.GetHashCode();
    }

    /// <summary>UPPER(field): compares a text field whatever its case.</summary>
    public class UpperSqlFunction : ScalarSqlFunction
    {
        public UpperSqlFunction()
            : base("upper")
        {
        }
    }
}
