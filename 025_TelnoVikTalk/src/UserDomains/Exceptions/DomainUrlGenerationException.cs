/*
 * Parameterless plain Exception with a fixed message about domain URL generation failing.
 */
namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class DomainUrlGenerationException : Exception
    {
        public DomainUrlGenerationException()
            : base("Ошибка при генерации URL пространства")
        {
        }
    }
}
