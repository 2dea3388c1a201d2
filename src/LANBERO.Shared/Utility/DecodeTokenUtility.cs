using System.IdentityModel.Tokens.Jwt;

namespace LANBERO.Shared.Utility
{
    /// <summary>
    /// Reads claims from a JWT without validating it; the server that issued it is the one to trust it.
    /// </summary>
    public static class DecodeTokenUtility
    {
        /// <summary>
        /// Null when there is no token or it has no claim of that type.
        /// </summary>
        public static string? GetClaimValue(string? token, string claimType)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }

            var jwtToken = new JwtSecurityTokenHandler().ReadJwtToken(token);
            return jwtToken.Claims.FirstOrDefault(c => c.Type == claimType)?.Value;
        }
    }
}
