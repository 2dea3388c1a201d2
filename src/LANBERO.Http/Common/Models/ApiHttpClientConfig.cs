namespace LANBERO.Http.Common.Models
{
    public class ApiHttpClientConfig
    {
        /// <summary>
        /// Whether the stored access token is sent as the bearer token.
        /// </summary>
        public bool InsertJwtToken { get; set; }

        public string ClientName { get; set; }

        public string ApiKey { get; set; }

        public string ApiKeyHeader { get; set; }
    }
}
