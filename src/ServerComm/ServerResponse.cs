using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace FENNORIX.ServerComm
{
    /// <summary>
    /// Wrapper class for the responses from the server
    /// </summary>
    public class ServerResponse<T>
    {
        /// <summary>
        /// Content of the HTTP response
        /// </summary>
        public T Response;
        /// <summary>
        /// The link to the next available elements
        /// </summary>
        public string NextLink;
        /// <summary>
        /// The count of the pages of the request
        /// </summary>
        public int PagesCount;
        /// <summary>
        /// The count of all elements
        /// </summary>
        public int ElementsCount;
        /// <summary>
        /// The status of the response
        /// </summary>
        public ServerStatus Status = ServerStatus.Error;

        /// <summary>
        /// Initialize a ServerResponse that was not able to perform the request
        /// </summary>
        /// <param name="State">The status mode</param>
        public ServerResponse(ServerStatus State = ServerStatus.Error) {
            // Every response starts as Error unless a caller passes another state, so a response
            // built without data is never treated as a success by default.
            Status = State;
        }

        /// <summary>
        /// Initialize a ServerResponse with the request state and <see cref="T"/> data.
        /// </summary>
        /// <param name="ResponseObject">The object returned by the request</param>
        /// <param name="State">The status mode</param>
        public ServerResponse(T ResponseObject, ServerStatus State = ServerStatus.OK) : this(State) {
            // Chains to the state constructor first, so Status is set before Response; the default
            // state here is OK because data is present.
            Response = ResponseObject;
        }

        /// <summary>
        /// Create a ServerResponse from an already completed and successful Http request.
        /// </summary>
        /// <param name="Message">The body of the Http request</param>
        /// <returns></returns>
        public static async Task<ServerResponse<T>> FromHttpRequestMessageAsync(HttpResponseMessage Message) {
            // Any exception, whether from reading the body or from JSON parsing, becomes an Error
            // response, so callers never see a throw from this method.
            try {
                //Handle error codes
                if (!Message.IsSuccessStatusCode) {
                    // 401 is kept apart from other failures so callers can tell an expired or
                    // missing token from a generic error.
                    if (Message.StatusCode == HttpStatusCode.Unauthorized) {
                        return new ServerResponse<T>(ServerStatus.Unauthorized);
                    }
                    return new ServerResponse<T>();
                }

                // The body is read only for success codes; error bodies are never parsed.
                var json = await Message.Content.ReadAsStringAsync();
                // A body that deserializes to null (for example the JSON literal null) still
                // yields an OK response with a null Response.
                return new ServerResponse<T>(
                    //Deserialize the json object using Newtonsoft system
                    //Note that the JsonConvert.DeserializeObject method may be _heavier_ on the system as it is blocking.
                    //It is called from an async/await Task
                    await Task.Run(() => JsonConvert.DeserializeObject<T>(json))
                );
            }
            catch (Exception) { 
                return new ServerResponse<T>(ServerStatus.Error);
            }
        }

        /// <summary>
        /// Just a convenient method to get the Response without accessing it manually
        /// </summary>
        /// <param name="res"></param>
        public static implicit operator T(ServerResponse<T> res) {
            // The conversion throws for any non-OK state, with the status name as the message, so
            // an implicit cast must sit inside a try block or follow a Status check.
            if (res.Status != ServerStatus.OK) {
                throw new Exception(res.Status.ToString());
            }
            return res.Response;
        }
    }
}
