namespace LANBERO.Mobile.Infrastructure.Common.Constants
{
    public class AppUserConstants
    {
        /// <summary>
        /// Must match the literal keys used by Storage and TokenService.
        /// </summary>
        public const string TOKEN_KEY = "access_token";
        public const string AUTH_SET_KEY = "hasAuth";
    }
}
