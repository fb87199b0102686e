/*
 * Wraps HttpClient for JSON calls that never throw. Get deserializes a success body into T and
 * returns default(T) otherwise. Post sends the payload as UTF-8 JSON and Delete sends no body;
 * both wrap the outcome in a ServiceResponse whose Result is set only on success and whose Message
 * explains any failure. Authorization must already be on the client's default headers.
 */
using Mobile3.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Mobile3.Utils
{
    public class HttpHelper
    {
        public static async Task<T> Get<T>(HttpClient httpClient, string url)
        {
            try
            {
                var getResponse = await httpClient.GetAsync(url);
                // The body is read before the status check, though it is used only on success.
                string content = await getResponse.Content.ReadAsStringAsync();
                if (!getResponse.IsSuccessStatusCode)
                {
                    return default(T);
                }

                // A body that fails to parse as T is caught below and also gives default(T), so a
                // null result cannot tell a missing resource from a malformed reply.
                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public static async Task<ServiceResponse> Post<T>(HttpClient httpClient, string url, T payload)
        {
            try
            {
                // A string payload such as x is sent as the JSON string "x", not as raw text.
                StringContent content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync(url, content);
                string responseContent = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    // The message combines the status name and body, for example Status code:
                    // BadRequest message: followed by the server's text; Result stays at its
                    // default.
                    return new ServiceResponse
                    {
                        Message = $"Status code: {response.StatusCode} message: {responseContent}"
                    };
                }

                return new ServiceResponse
                {
                    Result = (int)ApiResultEnum.Success,
                    Payload = responseContent
                };
            }
            catch (Exception e)
            {
                // Network errors and timeouts end here and become a message instead of an
                // exception.
                return new ServiceResponse
                {
                    Message = $"Error occurred trying to post to server: {e.Message}"
                };
            }
        }

        public static async Task<ServiceResponse> Delete(HttpClient httpClient, string url)
        {
            try
            {
                var deleteResponse = await httpClient.DeleteAsync(url);
                string content = await deleteResponse.Content.ReadAsStringAsync();
                if (!deleteResponse.IsSuccessStatusCode)
                {
                    return new ServiceResponse
                    {
                        Message = $"Status code: {deleteResponse.StatusCode} message: {content}"
                    };
                }

                // Success carries no payload even when the server sent a body.
                return new ServiceResponse
                {
                    Result = (int)ApiResultEnum.Success
                };
            }
            catch (Exception e)
            {
                return new ServiceResponse
                {
                    Message = $"Error occurred trying to delete to server: {e.Message}"
                };
            }
        }
    }
}
