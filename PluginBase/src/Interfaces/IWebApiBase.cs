/*
 * Contract for sending an HTTP request and returning the response body as text.
 */
using System.Threading.Tasks;

namespace PluginBase.Interfaces
{
    public interface IWebApiBase
    {
        Task<string> CallWebApi(string httpVerb, string action);

        Task<string> CallWebApi(string httpVerb, string action, object obj);
    }
}
