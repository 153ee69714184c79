/*
 * Entity base that also calls a web API at a fixed base URL. CallWebApi joins the base URL and the
 * action with a slash, then sends the given verb with a JSON Accept header and an optional JSON
 * body. It returns the response body as a string. The four-argument constructor chooses whether
 * Insert uses the database path; the other constructor never does.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PluginBase.Interfaces;

namespace PluginBase
{
    public abstract class WebApiBase : EntityBase, IWebApiBase
    {
        private readonly string _urlBase;

        protected WebApiBase(string url, string name, int order)
            : base(name, order, false)
        {
            _urlBase = url;
        }

        protected WebApiBase(string url, string name, int order, bool connectToDB)
            : base(name, order, connectToDB)
        {
            _urlBase = url;
        }

        public async Task<string> CallWebApi(string httpVerb, string action)
        {
            return await CallWebApi(httpVerb, action, null);
        }

        public async Task<string> CallWebApi(string httpVerb, string action, object obj)
        {
            // A new client is created per call and disposed with its response.
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            var request = new HttpRequestMessage
            {
                Method = new HttpMethod(httpVerb),
                RequestUri = new Uri(_urlBase + "/" + action)
            };
            if (obj != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            }
            using (client)
            using (var response = await client.SendAsync(request))
            {
                // The body is returned whatever the status code, because no check is made for a
                // failed response.
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
