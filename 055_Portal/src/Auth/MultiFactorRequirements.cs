using System.Collections.Generic;

namespace Portal.Auth
{
    /// <summary>
    /// When Required is true, the client must pass PartialFactorToken back with one of the listed
    /// factors to finish sign-in.
    /// </summary>
    public class MultiFactorRequirements
    {
        /// <summary>
        /// Необходимо ли при входе использовать дополнительные факторы
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Требуемые для входа дополнительные факторы
        /// </summary>
        public List<RequiredFactor> RequiredFactors { get; set; } = new List<RequiredFactor>();

        /// <summary>
        /// Одноразовый ключ, который необходимо использовать для завершения входа
        /// </summary>
        public string PartialFactorToken { get; set; }
    }

    public class RequiredFactor
    {
        /// <summary>
        /// Тип дополнительного фактора
        /// </summary>
        public AuthModes Factor { get; set; }

        /// <summary>
        /// Телефон или почта для восстановления
        /// </summary>
        public string IdentityValue { get; set; }
    }
}
