using System.IO;
using Xunit;

namespace IdReader.Tests
{
    public class ReaderTests
    {
        [Theory]
        [InlineData("termb", "Termb Api检测设备成功！设备位于串口：1001上")]
        [InlineData("jlsdtapi", null)]
        [InlineData("sunrise", "森锐API：设备检测成功！")]
        [InlineData("senter", "Senter Api")]
        [InlineData("yscs", "Yscs Api")]
        [InlineData("yadr", "YadrApi")]
        public void ReadsTheCardThroughEachReader(string device, string deviceMsg)
        {
            using (new Tool(device))
            {
                var answer = Tool.Get("getIDCardInfo");
                Tool.AssertCard(answer["card_info"]);
                Assert.Equal(deviceMsg, (string)answer["device_msg"]);
                Assert.Null(answer["error_msg"]);
            }
        }

        [Fact]
        public void MissingReaderLibraryLeavesTheLaterReadersTrying()
        {
            string library = Path.Combine(Tool.Build, "jlsdtapi/sdtapi.dll");
            File.Move(library, library + ".away");
            try
            {
                using (new Tool("sunrise"))
                    Tool.AssertCard(Tool.Get("getIDCardInfo")["card_info"]);
            }
            finally
            {
                File.Move(library + ".away", library);
            }
        }

        [Theory]
        [InlineData("termb", "TermbApi：设备验证失败或未放置身份证，请重试！")]
        [InlineData("senter", "SenterApi:操作失败：4识别不到身份证")]
        [InlineData("none", "SenterApi:操作失败：1没有找到读卡器")]
        public void NoCardGathersEachReadersMessage(string device, string message)
        {
            using (new Tool(device, card: false))
            {
                var answer = Tool.Get("getIDCardInfo");
                Assert.Null(answer["card_info"]);
                string error = (string)answer["error_msg"];
                Assert.Contains(message, error);
                Assert.Contains("JlSdtApi：开启串口1004失败，设备可能未连接或缺失驱动！", error);
                Assert.Contains("南京亿数API：", error);
                Assert.Contains("银安科技API：", error);
                Assert.NotNull(Tool.Get("getIDCardInfo")["error_msg"]);
            }
        }

        [Fact]
        public void DecodeIdModeSwitchesTheSunriseIniAndBack()
        {
            string ini = Path.Combine(Tool.Build, "sunrise/CertReader.ini");
            using (new Tool("sunrise"))
            {
                var answer = Tool.Get("getIDCardInfo?usedecodeId=T");
                Assert.Equal("D3C0DE1D42", (string)answer["decodeId"]);
                Assert.Equal("127.0.0.1", (string)answer["serverIP"]);
                Assert.Null(answer["card_info"]);
                Assert.Contains("systemType=1035", File.ReadAllText(ini));

                Tool.AssertCard(Tool.Get("getIDCardInfo")["card_info"]);
                Assert.Contains("systemType=1061", File.ReadAllText(ini));
            }
        }

        [Fact]
        public void PlaceholderDesKeyGivesSunriseErrorAndKeepsAnswering()
        {
            using (new Tool("sunrise", desKey: "YOUR_3DES_KEY_HEX"))
            {
                var answer = Tool.Get("getIDCardInfo");
                Assert.Null(answer["card_info"]);
                Assert.Contains("森锐API：初始化串口失败", (string)answer["error_msg"]);
                Assert.True(Tool.Answers());
            }
        }
    }
}
