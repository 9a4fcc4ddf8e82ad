using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace IdReader
{
    class MyHttpServer
    {

        //开启服务  
        public static void RunServer()
        {
            HttpListener httpListener = new HttpListener();
            try
            {
                //对所有请求不需要授权  
                httpListener.AuthenticationSchemes = AuthenticationSchemes.Anonymous;
                //设置监听  
                httpListener.Prefixes.Add("http://127.0.0.1:8765/");
                httpListener.Start();
            }
            catch (Exception)
            {
                // Start fails if the port or prefix is already taken. The tray message needs the
                // form to exist, and the server then exits without retrying.
                if (Form1.f != null)
                {
                    Form1.f.showTrayMsg("线程错误！无法与业务系统交互", "服务线程启动失败，请检查是否多开此工具，或8765端口是否被占用！", ToolTipIcon.Error);
                }
                Console.WriteLine("服务启动失败...");
                return;
            }
            Console.WriteLine("服务器启动成功.......");
            //设置线程个数
            int min, max, ports;
            // The pool limits and the values read back are only logged; the loop below handles
            // requests itself, not through the pool.
            ThreadPool.SetMaxThreads(1, 1);
            ThreadPool.GetMaxThreads(out max, out ports);
            ThreadPool.GetMinThreads(out min, out ports);
            Console.WriteLine("最大线程数：{0}", max);
            Console.WriteLine("最小空闲线程数：{0}", min);
            while (true)
            {
                HttpListenerContext ctx = httpListener.GetContext();
                try
                {
                    TaskProc(ctx);
                }
                catch (Exception)
                {
                    // Aborting only this response keeps the loop serving later requests.
                    ctx.Response.Abort();
                }
            }
        }

        private static void TaskProc(HttpListenerContext ctx)
        {
            ctx.Response.StatusCode = 200;
            Console.WriteLine("收到URL:" + ctx.Request.RawUrl);
            String result = "";
            if (ctx.Request.RawUrl.IndexOf("getIDCardInfo") != -1)
            {
                // Decoding is switched on by the substring usedecodeId=T anywhere in the raw URL.
                bool des = ctx.Request.RawUrl.IndexOf("usedecodeId=T") != -1;
                Dictionary<string, Object> rps = IdCardReader.readCard(des);
                if (rps.ContainsKey("card_info") && rps["card_info"] != null)
                {
                    rps["card_info"] = rps["card_info"].ToString();
                }
                if (rps.ContainsKey("decodeId") && rps["decodeId"] != null)
                {
                    rps["decodeId"] = rps["decodeId"].ToString();
                }
                StringBuilder sb = new StringBuilder("{");
                foreach (String key in rps.Keys)
                {
                    sb.Append("\"");
                    sb.Append(key);
                    sb.Append("\":");
                    // card_info is inserted raw, so it must already be JSON text to nest as an
                    // object; every other value is escaped as a string. A null value under any key
                    // throws here, which aborts the response.
                    if (!key.Equals("card_info"))
                    {
                        sb.Append(JsonConvert.ToString(rps[key].ToString().Replace("\r\n", "")));
                    }
                    else
                    {
                        sb.Append(rps[key].ToString().Replace("\r\n", ""));
                    }
                    sb.Append(",");
                }
                sb.Remove(sb.Length - 1, 1);
                sb.Append("}");
                result = sb.ToString();
            }
            ctx.Response.AddHeader("content-type", "application/json;charset=UTF-8");
            ctx.Response.AddHeader("Access-Control-Allow-Origin", ConfigurationManager.AppSettings["allowOrigin"]);
            ctx.Response.AddHeader("Access-Control-Allow-Headers", "X-CSRF-Token");
            // Closing the writer flushes the body before the response is closed.
            using (var writer = new StreamWriter(ctx.Response.OutputStream, Encoding.UTF8))
            {
                writer.Write(result);
                writer.Close();
                ctx.Response.Close();
            }
        }
    }
}
