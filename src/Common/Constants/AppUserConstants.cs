namespace LANBERO.Mobile.Infrastructure.Common.Constants
{
    public class AppUserConstants
    {
        /// <summary>
        /// SecureStorage keys of the access token and of the signed-in flag.
        /// </summary>
        public const string TOKEN_KEY = "access_token";
        public const string AUTH_SET_KEY = "hasAuth";
    }
}
