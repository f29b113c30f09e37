using JetBrains.Annotations;

namespace Portal.DataModel.Auth.Responses
{
    /// <summary>
    ///     Ответ метода auth delegated
    /// </summary>
    [PublicAPI]
    public class DelegatedAuthResponse
    {
        /// <summary>
        ///     Сроковый одноразовый ключ
        /// </summary>
        [CanBeNull]
        public string Key;
    }
}
