/*
 * Calls the operator web API. Each public method posts a JSON body through PostAsync to ApiAddress
 * + "/api/" + method and gets a RespWb holding the raw answer text in Data. Login then swaps that
 * text for the token from the answer. The licence and settings calls deserialize it into their
 * models, but only when the call succeeded. PostAsync itself never throws: a failed connection
 * comes back with Success false and ErrorCode Network.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JallaNor.Model.WebService.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaNor.Model.WebService
{
    /// <summary>
    /// The operator web API: sign-in, the licence of a device and the operator's settings, each a
    /// JSON POST under ApiAddress.
    /// </summary>
    public static class FunctionApi
    {
        /// <summary>
        /// The base address of the web API, taken from the TALVEDEX_API_URL setting of the
        /// environment.
        /// </summary>
        public static string ApiAddress { get; set; } = Environment.GetEnvironmentVariable("TALVEDEX_API_URL");

        /// <summary>
        /// The anonymous object is serialized with the keys "email" and "password".
        /// </summary>
        public static async Task<RespWb> LogowanieAsync(string email, string password)
        {
            return Token(await PostAsync("login", new { email, password }));
        }

        /// <summary>
        /// Logs in with a code alone, sent under the key "code".
        /// </summary>
        public static async Task<RespWb> LogowanieAsync(string code)
        {
            return Token(await PostAsync("login", new { code }));
        }

        /// <summary>
        /// On a refused or failed call, RespApi is built from RespWb.Msg, so callers can read
        /// Success and Message from RespApi in both cases.
        /// </summary>
        public static async Task<RespResult> GetLicence(string token, string guid)
        {
            var respWb = await PostAsync("licence", new { token, guid });
            var respApi = respWb.Success
                ? JsonConvert.DeserializeObject<RespApi>((string)respWb.Data)
                : new RespApi { Success = false, Message = respWb.Msg };
            return new RespResult { RespApi = respApi, RespWb = respWb };
        }

        /// <summary>
        /// RespSettings stays null when the call failed, so callers check RespWb.Success first.
        /// </summary>
        public static async Task<RespSettingResult> GetOperatorSettings(string token, string guid)
        {
            var respWb = await PostAsync("settings", new { token, guid });
            return new RespSettingResult
            {
                RespWb = respWb,
                RespSettings = respWb.Success ? JsonConvert.DeserializeObject<RespSettings>((string)respWb.Data) : null
            };
        }

        /// <summary>
        /// On success Data becomes the token string, or null when the answer has no "token" key. On
        /// failure Data keeps the raw answer text.
        /// </summary>
        private static RespWb Token(RespWb respWb)
        {
            if (respWb.Success)
            {
                respWb.Data = JObject.Parse((string)respWb.Data).Value<string>("token");
            }
            return respWb;
        }

        private static async Task<RespWb> PostAsync(string method, object body)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    // TrimEnd prevents a doubled slash. A base ending in "/" plus "login" still
                    // gives base + "/api/login". A null ApiAddress gives a relative address, which
                    // HttpClient rejects with an exception, so the call ends in the network branch
                    // below.
                    var response = await client.PostAsync($"{ApiAddress?.TrimEnd('/')}/api/{method}", content);
                    var text = await response.Content.ReadAsStringAsync();
                    // Success follows the HTTP status alone: any 2xx code counts, whatever the
                    // body says.
                    var respWb = new RespWb { Success = response.IsSuccessStatusCode, StatusCode = response.StatusCode, Data = text };
                    if (!respWb.Success)
                    {
                        // The server's "message" field becomes Msg, or null when the JSON has no
                        // such field. A body that is not JSON gives the generic text with the
                        // numeric status code.
                        try { respWb.Msg = JObject.Parse(text).Value<string>("message"); }
                        catch { respWb.Msg = $"Błąd serwera ({(int)response.StatusCode})"; }
                    }
                    return respWb;
                }
            }
            catch (Exception ex)
            {
                // Every exception, whether from connecting, a timeout or reading, ends here.
                // StatusCode stays at its default of 0.
                return new RespWb { Success = false, ErrorCode = PridarexErrorCode.Network, Msg = "Wystąpił błąd nawiązania połączenia z serwerem" };
            }
        }
    }
}
