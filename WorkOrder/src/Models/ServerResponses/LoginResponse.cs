/*
 * Reads the JSON access_token field into AccessToken through Newtonsoft's JsonProperty mapping.
 */
using Newtonsoft.Json;

namespace WorkOrder.Models.ServerResponses
{
    public class LoginResponse
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }
    }
}
