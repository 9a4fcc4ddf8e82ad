using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace IdReader.Tests
{
    public class ServerTests
    {
        [Fact]
        public void OtherUrlAnswersEmptyWithCorsHeadersForTheBusinessSystemOnly()
        {
            using (new Tool("termb"))
            {
                var response = Tool.Request("");
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal(Tool.Origin, response.Headers["Access-Control-Allow-Origin"]);
                Assert.Equal("X-CSRF-Token", response.Headers["Access-Control-Allow-Headers"]);
                Assert.Equal("", Tool.Body(response));
            }
        }

        [Fact]
        public void ClientGoneBeforeTheAnswerLeavesTheServiceAnswering()
        {
            using (new Tool("termb"))
            {
                using (var client = new TcpClient("127.0.0.1", 8765))
                {
                    byte[] request = Encoding.ASCII.GetBytes("GET /getIDCardInfo HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                    client.GetStream().Write(request, 0, request.Length);
                }
                Tool.AssertCard(Tool.Get("getIDCardInfo")["card_info"]);
            }
        }

        [Fact]
        public void PortTakenSaysStartFailedAndStaysUp()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(Tool.Url);
            listener.Start();
            try
            {
                using (var tool = new Tool("termb"))
                {
                    Assert.Contains("服务启动失败...", tool.Output);
                    Thread.Sleep(1000);
                    Assert.False(tool.HasExited);
                }
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
