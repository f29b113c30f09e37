// Own assembly TelnoVik.Talk.Focus, which the first commit does not hold; written from its caller (part 054).
namespace TelnoVik.Talk.Focus.Models;

public class Requisites
{
    public string Inn { get; set; }
    public string Ogrn { get; set; }
    /// <summary>Set for a legal entity.</summary>
    public LegalEntityRequisites Ul { get; set; }
    /// <summary>Set for a sole trader.</summary>
    public IndividualRequisites Ip { get; set; }
}

public class LegalEntityRequisites
{
    public string Kpp { get; set; }
    public LegalName LegalName { get; set; }
}

public class LegalName
{
    public string Short { get; set; }
    public string Full { get; set; }
}

public class IndividualRequisites
{
    public StructuredFio StructuredFio { get; set; }
}

public class StructuredFio
{
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
}
