/*
 * Carries the token string read from the Login and RefreshToken JSON answers.
 */
namespace LANBERO.Shared.Models
{
    public class TokenContext
    {
        public string Token { get; set; }
    }
}
