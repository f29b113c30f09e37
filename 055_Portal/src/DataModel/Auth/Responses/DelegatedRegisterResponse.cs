using JetBrains.Annotations;

namespace Portal.DataModel.Auth.Responses
{
    /// <summary>
    /// Ответ при делегировании регистрации
    /// </summary>
    [PublicAPI]
    public class DelegatedRegisterResponse
    {
        /// <summary>
        /// Ключ
        /// </summary>
        [CanBeNull]
        public string Key { get; set; }
    }
}
