using System;
using Xunit;

namespace IdReader.Tests
{
    /// <summary>
    /// IdCardReader's calls that nothing in the program makes yet, called in this process from
    /// the program's folder (the test command preloads the kernel32 stand-in).
    /// </summary>
    public class DeviceTests
    {
        public DeviceTests()
        {
            Environment.CurrentDirectory = Tool.Build;
            Environment.SetEnvironmentVariable("IDREADER_CARD", Tool.WriteCard());
        }

#pragma warning disable CS0612
        [Theory]
        [InlineData("termb", "Termb Api检测设备成功！设备位于串口：1001上")]
        [InlineData("jlsdtapi", "JlSdtApi检测设备成功！设备位于串口：1001上")]
        [InlineData("none", "初始化串口失败,可能未连接设备，或者为不支持的设备")]
        public void TestDeviceNamesTheConnectedReader(string device, string message)
        {
            Environment.SetEnvironmentVariable("IDREADER_DEVICE", device);
            Assert.Equal(message, IdCardReader.TestDevice());
        }
#pragma warning restore CS0612

        [Fact]
        public void ReadCardBySynReadsTheCard()
        {
            Environment.SetEnvironmentVariable("IDREADER_DEVICE", "syn");
            var answer = IdCardReader.ReadCardBySyn(1001);
            Assert.False(answer.ContainsKey("error_msg"));
            Tool.AssertCard(Newtonsoft.Json.Linq.JObject.Parse(answer["card_info"].ToString()));
        }

        [Fact]
        public void ReadCardBySynWithoutReaderSaysPortFailed()
        {
            Environment.SetEnvironmentVariable("IDREADER_DEVICE", "none");
            var answer = IdCardReader.ReadCardBySyn(1001);
            Assert.Equal("SynApi：开启串口1001失败，设备可能未连接或缺失驱动！", answer["error_msg"]);
            Assert.False(answer.ContainsKey("card_info"));
        }
    }
}
