using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IdReader.Tests
{
    /// <summary>
    /// The built IdReaderShield.exe, started as a process from its own folder with a reader
    /// (IDREADER_DEVICE) and a card file (IDREADER_CARD) for the stand-ins in stubs/.
    /// </summary>
    sealed class Tool : IDisposable
    {
        public static readonly string Build = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../build"));
        public const string Url = "http://127.0.0.1:8765/";
        public const string Origin = "http://localhost:8080";
        public static readonly byte[] Photo = { 0x42, 0x4D, 1, 2, 3, 250, 0, 7 };

        static Tool()
        {
            ServicePointManager.DefaultConnectionLimit = 100;
        }

        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public Tool(string device, bool card = true, string desKey = null)
        {
            SetSetting("allowOrigin", Origin);
            SetSetting("3desKey", desKey ?? File.ReadAllText(Path.Combine(Build, "sunrise/CertReader.ini")).Split(new[] { "key=" }, 2, StringSplitOptions.None)[1].Split('\n')[0].Trim());
            var start = new ProcessStartInfo("mono", "IdReaderShield.exe")
            {
                WorkingDirectory = Build,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["IDREADER_DEVICE"] = device;
            start.EnvironmentVariables["IDREADER_CARD"] = card ? WriteCard() : "/nonexistent/card.txt";
            start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Build, "libkernel32.so");
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            Until(() => Output.Contains("服务启动失败...") || Answers());
        }

        public string Output { get { lock (output) return output.ToString(); } }
        public bool HasExited => process.HasExited;
        public bool WaitForExit(int ms) => process.WaitForExit(ms);

        public void Dispose()
        {
            if (process.HasExited) return;
            process.Kill();
            process.WaitForExit();
            Until(() => !Answers());
        }

        /// <summary>The card that the tests place on the reader.</summary>
        public static string WriteCard()
        {
            string dir = Path.Combine(Path.GetTempPath(), "idreader-card");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "face.bmp"), Photo);
            string path = Path.Combine(dir, "card.txt");
            File.WriteAllText(path, "name=王小明\nsex=男\nnation=回\nborn=19850612\naddress=南京市鼓楼区中山路8号\n" +
                "id=320106198506120017\noffice=南京市公安局鼓楼分局\nfrom=20150301\nto=20350301\nphoto=face.bmp\n" +
                "certType=1\ndecodeId=D3C0DE1D42\n", new UTF8Encoding(false));
            return path;
        }

        public static void AssertCard(JToken card)
        {
            Assert.Equal("王小明", (string)card["Name"]);
            Assert.Equal("王小明", (string)card["custName"]);
            Assert.Equal("男", (string)card["gender"]);
            Assert.Equal("1", (string)card["Sex"]);
            Assert.Equal("回", (string)card["nation"]);
            Assert.Equal("19850612", (string)card["birthday"]);
            Assert.Equal("南京市鼓楼区中山路8号", (string)card["address"]);
            Assert.Equal("320106198506120017", (string)card["certiNumber"]);
            Assert.Equal("南京市公安局鼓楼分局", (string)card["Police"]);
            Assert.Equal("20150301", (string)card["ActivityFrom"]);
            Assert.Equal("20350301", (string)card["ActivityLTo"]);
            Assert.Equal(Convert.ToBase64String(Photo), (string)card["photo"]);
        }

        public static void SetSetting(string key, string value)
        {
            string config = Path.Combine(Build, "IdReaderShield.exe.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "(key=\"" + key + "\" value=\")[^\"]*", "${1}" + value));
        }

        public static HttpWebResponse Request(string path, int timeout = 60000)
        {
            var request = (HttpWebRequest)WebRequest.Create(Url + path);
            request.Timeout = timeout;
            request.KeepAlive = false;
            return (HttpWebResponse)request.GetResponse();
        }

        public static string Body(HttpWebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public static JObject Get(string path) => JObject.Parse(Body(Request(path)));

        public static bool Answers()
        {
            try
            {
                using (Request("", 2000)) return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 120 && !done(); i++) Thread.Sleep(250);
            Assert.True(done());
        }
    }
}
