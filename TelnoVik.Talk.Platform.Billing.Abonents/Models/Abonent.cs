// Own assembly TelnoVik.Talk.Platform.Billing.Abonents, which the first commit does not hold; written from its callers (parts 012 and 054).
namespace TelnoVik.Talk.Platform.Billing.Abonents.Models;

public class Abonent
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public AbonentType Type { get; set; }
    public InnKpp InnKpp { get; set; }
}

public enum AbonentType
{
    Person,
    Individual,
    Legal,
}

public class InnKpp
{
    public string Inn { get; set; }
    public string Kpp { get; set; }
}
