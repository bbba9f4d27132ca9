using System.Threading.Tasks;

namespace Briraria.Platform.Search.Indexer.Services.Components.Indexer
{
	/// <summary>
	/// Checks and manages search server users.
	/// </summary>
	public interface IIndexerUserService
	{
		/// <summary>
		/// Like CheckUserAsync, but returns a message with the result.
		/// </summary>
		Task<CheckUserResult> CheckUserWithDetails(string serverUrl, string username, string password);
        /// <summary>
        /// Проверяет, подходят ли указанные параметры аутентификации
        /// </summary>
        /// <param name="serverUrl">URL сервера</param>
        /// <param name="username">Имя пользователя</param>
        /// <param name="password">Пароль</param>
        /// <returns>true - аутентификация проходит и у пользователя есть права, false - аутентификация не проходит или нет прав</returns>
        Task<bool> CheckUserAsync(string serverUrl, string username, string password);

		/// <summary>
		/// Обновляет аутентификационные параметры указанного пользователя, если он существует. Создаёт пользователя, если он не существует.
		/// </summary>
		/// <param name="serverUrl">URL сервера</param>
		/// <param name="masterUsername">Имя пользователя</param>
		/// <param name="masterPassword">Пароль</param>
		/// <param name="username">Имя добавляемого пользователя</param>
		/// <param name="password">Пароль добавляемого пользователя</param>
		/// <returns>true - пользователь обновлён, false - пользователь не был обновлён</returns>
		Task<bool> UpdateOrCreateUserAsync(string serverUrl, string masterUsername, string masterPassword, string username, string password);
	}
}
