using System.Threading.Tasks;

using JetBrains.Annotations;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    /// <summary>
    /// Main contract for user lookup, creation, updates, avatars and domain listing.
    /// </summary>
    [PublicAPI]
    public interface IUsersService
    {
        /// <summary>
        ///     Лимит на максимальное значение для параметров skip и limit в запросах, использующих пагинацию
        /// </summary>
        int MaxQuerySize { get; }

        /// <summary>
        ///     Получение пользователя по ключу
        /// </summary>
        /// <param name="domainId">Имя домена</param>
        /// <param name="key">Ключ (логин)</param>
        /// <param name="includeRemoved">нужно ли включать удаленных пользователей</param>
        /// <returns>Данные пользователя, если он существует, null - в противном случае</returns>
        Task<User> GetByKey(string domainId, string key, bool includeRemoved);

        /// <summary>
        ///     Получение пользователей по ключам
        /// </summary>
        /// <param name="domain">Данные домена</param>
        /// <param name="keys">Ключи (логины)</param>
        /// <param name="includeRemoved">нужно ли включать удаленных пользователей</param>
        /// <returns>Данные пользователей, пользователи, которых не существуют - не возвращаются</returns>
        Task<User[]> GetByKeys(UserDomain domain, [NotNull] string[] keys, bool includeRemoved = false);

        /// <summary>
        ///     Получение пользователей по ключам
        /// </summary>
        /// <param name="domainId">Имя домена</param>
        /// <param name="keys">Ключи (логины)</param>
        /// <param name="includeRemoved">нужно ли включать удаленных пользователей</param>
        /// <returns>Данные пользователей, пользователи, которых не существуют - не возвращаются</returns>
        Task<User[]> GetByKeys(string domainId, [NotNull] string[] keys, bool includeRemoved = false);

        /// <summary>
        ///     Получение пользователей
        /// </summary>
        /// <param name="registeredUserKeys">Ссылки на пользователей (domainId, key)</param>
        /// <returns>Пользователи (не возвращаются несуществующие пользователи)</returns>
        Task<User[]> GetByKeys(RegisteredUserKey[] registeredUserKeys);

        /// <summary>
        ///     Получение пользователей по ids
        /// </summary>
        Task<User[]> GetByIds(string[] ids, bool includeRemoved = false);

        /// <summary>
        ///     Получение пользователя по id
        /// </summary>
        Task<User> GetById(string id);

        /// <summary>
        ///     Поиск пользователя по телефонному номеру
        /// </summary>
        Task<User> FindByNumber(string domainId, PhoneNumber number);

        /// <summary>
        ///     Поиск/создание пользователя
        /// </summary>
        /// <param name="domain">Данные домена, в котором ищем/создаем пользователя</param>
        /// <param name="email">Почтовый адрес пользователя</param>
        Task<User> EnsureByEmail(UserDomain domain, string email);

        /// <summary>
        ///     Обновление данных пользователя.
        /// </summary>
        /// <param name="userToUpdate">Данные пользователя</param>
        Task UpdateUser(User userToUpdate);

        /// <summary>
        ///     Удаляет пользователя
        /// </summary>
        /// <param name="owner">Пользователь,который удаляет</param>
        /// <param name="userToRemove">Пользователь, которого удаляют</param>
        Task RemoveUser(Owner owner, User userToRemove);

        /// <summary>
        ///     Создание нового пользователя
        /// </summary>
        /// <param name="createdUser">Данные пользователя</param>
        Task CreateUser(User createdUser);

        /// <summary>
        ///     Обновление данных пользователей.
        /// </summary>
        /// <param name="users">Данные пользователя</param>
        Task UpdateUsers([NotNull] User[] users);

        /// <summary>
        ///     Создание новых пользователей
        /// </summary>
        /// <param name="createdUsers">Данные пользователей</param>
        Task CreateUsers([NotNull] User[] createdUsers);


        /// <summary>
        /// Returns nothing, so the caller cannot await or observe the write.
        /// </summary>
        void UpdateLastActivityDate(string userId);

        /// <summary>
        ///     Обновление аватарки пользователя.
        /// </summary>
        /// <param name="userId">id пользователя</param>
        /// <param name="avatarUrl">Ссылка на аватар</param>
        /// <param name="avatarInfo">Информация об аватаре</param>
        Task UpdateAvatar(string userId, string avatarUrl, AvatarInfo avatarInfo);

        /// <summary>
        ///     Удаление аватарки пользователя
        /// </summary>
        Task RemoveAvatar(string userId);

        /// <summary>
        ///     Получение всех пользователей домена
        /// </summary>
        Task<User[]> Get([NotNull] UserDomain domain, [CanBeNull] GetUsersOptions options = null);

        /// <summary>
        ///     Получение пользователей домена пачками
        /// </summary>
        /// <param name="domain">Домен, чьи пользователи нужны</param>
        /// <param name="offset">Id пользователя, с которого нужно продолжить выдачу (исключительно)</param>
        /// <param name="top">Количество пользователей, пытаемся получить от 1 до top</param>
        Task<User[]> Scan([NotNull] UserDomain domain, string offset = null, int? top = null, bool includeDisabled = false, string[] userIds = null);

        /// <summary>
        ///     Получение идентификаторов пользователей домена
        /// </summary>
        /// <returns> Идентификаторы пользователей домена </returns>
        Task<string[]> GetIds(UserDomain domain, string query = null, bool includeRemoved = false, bool includeServiceUsers = false);

        /// <summary>
        ///     Устанавливает или снимает разрешение на подключение к звонкам (пока только для кредов)
        /// </summary>
        /// <remarks>
        ///     ВНИМАНИЕ!!! <paramref name="owner" /> пользователь, который отключает звонок (изменяет entity у этого пользователя).
        ///     И <paramref name="modifyUser" /> пользователь, у которого отключают звонки (его разрешения в лимитах).
        ///     Надо аккуратно перепроверить операции
        /// </remarks>
        Task SetUserPermission(Owner owner, User modifyUser, bool disabled);

        /// <summary>
        /// Looks users up by many emails within one domain.
        /// </summary>
        Task<User[]> GetByEmails(UserDomain domain, string[] emails);

        /// <summary>
        /// Returns an array, so one email may match several users in a domain.
        /// </summary>
        Task<User[]> GetByEmail(UserDomain domain, string email);

        /// <summary>
        /// Search across all domains, with optional paging.
        /// </summary>
        Task<User[]> SupportSearch(string query, int? skip = null, int? top = null);
        Task<bool> HasDomainUsers(UserDomain domain);
        /// <summary>
        /// Searches by key alone without a domain, so the same login may match profiles in several
        /// domains.
        /// </summary>
        Task<User[]> FindProfilesByKey(string key);
        Task<User[]> FindProfilesByEmail(string email);
        /// <summary>
        /// The owner is the one acting and the user is the one marked as deleted by self.
        /// </summary>
        Task DeleteBySelf(Owner owner, User user);
        /// <summary>
        /// Reverses DeleteBySelf for the given user; the owner is the one acting.
        /// </summary>
        Task UnlockDeletedBySelf(Owner owner, User unlockUser);
        /// <summary>
        /// Tells whether the user's domain has users besides this one.
        /// </summary>
        Task<bool> HasDomainAnotherUsers(User user);
    }
}
