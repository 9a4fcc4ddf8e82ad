using System.Net;
using System.Threading;
using Xunit;

namespace IdReader.Tests
{
    public class ServerTests
    {
        [Fact]
        public void OtherUrlAnswersEmptyWithCorsHeaders()
        {
            using (new Tool("termb"))
            {
                var response = Tool.Request("");
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("*", response.Headers["Access-Control-Allow-Origin"]);
                Assert.Equal("X-CSRF-Token", response.Headers["Access-Control-Allow-Headers"]);
                Assert.Equal("", Tool.Body(response));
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
