/*
 * Wraps MAUI SecureStorage. The token methods use the fixed access-token key, and the general
 * methods take any key. Keys must contain a non-whitespace character, and Store also rejects blank
 * values, so an empty string is never written. Reading a key that was never stored gives null.
 */
using LANBERO.Mobile.Infrastructure.Common.Constants;

namespace LANBERO.Mobile.Infrastructure.Common.Helpers
{
    public static class Storage
    {
        public static async Task<string?> GetToken()
        {
            return await SecureStorage.GetAsync(AppUserConstants.TOKEN_KEY);
        }

        /// <summary>
        /// A blank token throws instead of being stored, so clearing the token has to go through
        /// RemoveToken.
        /// </summary>
        public static async Task UpdateToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(token));

            await SecureStorage.SetAsync(AppUserConstants.TOKEN_KEY, token);
        }

        /// <summary>
        /// Returns whether an entry was removed; it is false when no token was stored.
        /// </summary>
        public static bool RemoveToken()
        {
            return SecureStorage.Remove(AppUserConstants.TOKEN_KEY);
        }

        public static async Task<string?> Get(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(key));

            return await SecureStorage.GetAsync(key);
        }

        public static async Task Store(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(key));

            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(value));

            await SecureStorage.SetAsync(key, value);
        }

        public static bool Delete(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(key));

            return SecureStorage.Remove(key);
        }

        /// <summary>
        /// Removes every entry, including the access token and the signed-in flag.
        /// </summary>
        public static void Clear()
        {
            SecureStorage.RemoveAll();
        }
    }
}
