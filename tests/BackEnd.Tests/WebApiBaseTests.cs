using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PluginBase.Tests
{
    public class WebApiBaseTests
    {
        [Fact]
        public async Task CallWebApiSendsOneJsonRequestAndReturnsTheBodyWhateverTheStatus()
        {
            var port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var server = Task.Run(async () =>
            {
                var requests = new List<string>();
                for (var i = 0; i < 2; i++)
                {
                    var context = await listener.GetContextAsync();
                    var request = context.Request;
                    var body = new StreamReader(request.InputStream).ReadToEnd();
                    requests.Add($"{request.HttpMethod} {request.Url.AbsolutePath} {request.Headers["Accept"]} {request.ContentType} {body}");
                    context.Response.StatusCode = 404;
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes($"reply {i}"));
                    context.Response.Close();
                }
                return requests;
            });
            var entity = new TestEntity($"http://127.0.0.1:{port}", false, _ => true);

            Assert.Equal("reply 0", await entity.CallWebApi("DELETE", "customers/7"));
            Assert.Equal("reply 1", await entity.CallWebApi("POST", "customers", new { Id = 7 }));
            var requests = await server;
            Assert.Equal("DELETE /customers/7 application/json  ", requests[0]);
            Assert.Equal("POST /customers application/json application/json; charset=utf-8 {\"Id\":7}", requests[1]);
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
