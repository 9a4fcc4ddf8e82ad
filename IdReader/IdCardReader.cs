/*
 * Reads a second-generation ID card through several reader libraries loaded at run time, trying
 * one after another until one returns the holder's data. readCard runs the search over the port
 * values 1001 to 1004. Each ReadCardBy method loads its DLL through DllInvoke, binds the entry
 * points it needs as delegates, opens the device, reads the fields and frees the library. Each
 * returns a dictionary holding card_info (an IdCardInfo), decodeId, or error_msg. The static port
 * field carries the port value readCard is trying into ReadCardByTermb, so it must be set before
 * that call. The Sunrise path signs a request with SHA1, decrypts a 3DES certificate and turns its
 * XML into JSON, using the helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IdReader
{
    /// <summary>
    /// Every member is static. The only state is the port field below, so all callers share it.
    /// </summary>
    class IdCardReader
    {
        /// <summary>
        /// Holds the port value readCard is currently trying. ReadCardByTermb opens this value
        /// instead of taking a parameter, and after a successful read it is left at the value where
        /// the card was found. It stays at -1 until readCard first runs.
        /// </summary>
        public static int port = -1;
        /// <summary>
        /// 测试可用的距离并返回可用的结果
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public static string TestDevice()
        {
            // Tries each port value first with Termb's InitComm and then with JlSdtApi's InitComm.
            // It returns a message for the first call that reports 1, after closing the port
            // again. Exceptions from either library, such as a DLL that cannot be loaded, are
            // swallowed so the probe moves on to the next value.
            bool isTestSenter = false;
            for (int localport = 1001; localport <= 1004; localport++)
            {
                //TermbApi
                try
                {
                    // Here TermbApi is called through its static InitComm and CloseComm members,
                    // not through DllInvoke as ReadCardByTermb does.
                    int status = TermbApi.InitComm(localport);
                    if (status == 1)
                    {
                        TermbApi.CloseComm();
                        return $"Termb Api检测设备成功！设备位于串口：{localport}上";
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    //JlSdtApi
                    string backmsg = "";
                    // The library is loaded again for each port value and freed before the next
                    // one is tried. The success text is held in backmsg so that freeLib runs
                    // before the method returns.
                    DllInvoke objDllInvoke = new DllInvoke("jlsdtapi/sdtapi.dll");
                    JlSdtApi.InitComm aInitComm = (JlSdtApi.InitComm)objDllInvoke.Invoke("InitComm", typeof(JlSdtApi.InitComm));
                    JlSdtApi.CloseComm aCloseComm = (JlSdtApi.CloseComm)objDllInvoke.Invoke("CloseComm", typeof(JlSdtApi.CloseComm));
                    int istatus = aInitComm(localport);
                    if (istatus == 1)
                    {
                        aCloseComm();
                        backmsg = $"JlSdtApi检测设备成功！设备位于串口：{localport}上";
                    }
                    objDllInvoke.freeLib();
                    if (backmsg != "") return backmsg;

                }
                catch (Exception)
                {
                }

                //Senter
                if (!isTestSenter)
                {
                    isTestSenter = true;
                }
            }
            // Reached only when no port value opened on either library.
            return "初始化串口失败,可能未连接设备，或者为不支持的设备";
        }

        /// <summary>
        /// 读卡逻辑
        /// </summary>
        /// <param name="usedecodeId">是否尝试读取需解码的二代证SD卡机身码</param>
        /// <returns></returns>
        public static Dictionary<string, object> readCard(bool usedecodeId)
        {
            // rtn is the result handed to the caller. On success it holds card_info or decodeId
            // plus device_msg, and serverIP when decodeId comes from the Sunrise path. Otherwise
            // it may hold error_msg.
            Dictionary<string, object> rtn = new Dictionary<string, object>();

            // tmprtn is reassigned to each reader's fresh dictionary, so keys from an earlier
            // reader never leak into a later check.
            Dictionary<string, object> tmprtn = new Dictionary<string, object>();

            // These flags make the readers that take no port value (Sunrise, Senter, Yscs, Yadr)
            // run only on the first pass of the loop. Later passes retry only Termb and JlSdtApi.
            bool isTestSenter = false;//senterapi
            bool useSunriseApi = false;
            bool useYscsApi = false;
            bool useYadrApi = false;

            //是否启用新中新的返回值 “解码绑定号”
            string datakey = usedecodeId ? "decodeId" : "card_info";

            // Collects every reader's error_msg, one per line, in the order the readers ran. It
            // becomes the final error_msg only if no card data was obtained.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Each pass tries the readers in a fixed order and breaks on the first success, so an
            // earlier reader wins even if a later one would also work. For example, if Termb fails
            // on 1001 and JlSdtApi succeeds there, Sunrise and the rest are never called.
            for (int localport = 1001; localport <= 1004; localport++)
            {
                int istatus = 1;
                if (istatus == 1)
                {
                    // Must be set before ReadCardByTermb, which reads the static field to choose
                    // which port to open.
                    port = localport;
                    //读取飞瑞二代证（飞睿的接口可以得到，申领地）
                    tmprtn = ReadCardByTermb();
                    // Termb results are accepted under either key, whatever usedecodeId says.
                    if (tmprtn.ContainsKey("card_info"))
                    {
                        rtn["card_info"] = tmprtn["card_info"];
                        rtn["device_msg"] = $"Termb Api检测设备成功！设备位于串口：{localport}上";
                        break;
                    }
                    else if(tmprtn.ContainsKey("decodeId"))
                    {
                        rtn["decodeId"] = tmprtn["decodeId"];
                        rtn["device_msg"] = $"Termb Api检测设备成功！设备位于串口：{localport}上";
                        break;
                    }
                    // A failing reader's text is kept and the loop falls through to the next
                    // reader within the same pass.
                    if (tmprtn.ContainsKey("error_msg")) sb.AppendLine((string)tmprtn["error_msg"]);
                }
                else
                {
                    sb.AppendLine($"TermbApi:开启串口：{localport} 失败");
                }

                //读取外置二代证
                tmprtn = ReadCardByJlSdtApi(localport);
                // JlSdtApi counts only when it returns the key chosen by usedecodeId. With
                // usedecodeId false that key is card_info. Unlike the other branches, this one
                // sets no device_msg.
                if (tmprtn.ContainsKey(datakey))
                {
                    port = localport;
                    rtn[datakey] = tmprtn[datakey];
                    break;
                }
                if (tmprtn.ContainsKey("error_msg")) sb.AppendLine((string)tmprtn["error_msg"]);

                //Sunrise
                if (!useSunriseApi)
                {//reference CertReader/source
                    // Sunrise receives usedecodeId so it can switch its configuration file. A
                    // decodeId result also brings serverIP, which is copied along with it.
                    tmprtn = ReadCardBySunrise(usedecodeId);
                    if (tmprtn.ContainsKey("card_info"))
                    {
                        port = localport;
                        rtn["card_info"] = tmprtn["card_info"];
                        rtn["device_msg"] = $"森锐API：设备检测成功！";
                        break;
                    }
                    else if (tmprtn.ContainsKey("decodeId"))
                    {
                        port = localport;
                        rtn["decodeId"] = tmprtn["decodeId"];
                        rtn["serverIP"] = tmprtn["serverIP"];
                        rtn["device_msg"] = $"森锐API：设备检测成功！";
                        break;
                    }
                    if (tmprtn.ContainsKey("error_msg")) sb.AppendLine((string)tmprtn["error_msg"]);
                    // Set after the first attempt whatever its outcome, so a failed Sunrise read
                    // is not repeated for later port values.
                    useSunriseApi = true;
                }

                //Senter
                if (!isTestSenter)
                {
                    int iOpenResult = 1;
                    if (iOpenResult == 1)
                    {
                        // Senter is checked for decodeId before card_info, the reverse of the
                        // Termb and Sunrise checks. ReadCardBySenter as shown only ever sets
                        // card_info.
                        tmprtn = ReadCardBySenter();
                        if (tmprtn.ContainsKey("decodeId"))
                        {
                            port = localport;
                            rtn["decodeId"] = tmprtn["decodeId"];
                            rtn["device_msg"] = "Senter Api";
                            break;
                        }
                        else if (tmprtn.ContainsKey("card_info"))
                        {
                            port = localport;
                            rtn["card_info"] = tmprtn["card_info"];
                            rtn["device_msg"] = "Senter Api";
                            break;
                        }
                        if (tmprtn.ContainsKey("error_msg")) sb.AppendLine((string)tmprtn["error_msg"]);
                    }
                    // Marked after one attempt, just like the Sunrise flag.
                    isTestSenter = true;
                }

                //yscsapi
                if (!useYscsApi)
                {//请将通信工具的CardReader.dll及依赖的dll置于cs所在的工程中。
                    // Only card_info is accepted from Yscs, and the attempt is made once.
                    tmprtn = ReadCardByYscs();
                    if (tmprtn.ContainsKey("card_info"))
                    {
                        port = localport;
                        rtn["card_info"] = tmprtn["card_info"];
                        rtn["device_msg"] = $"Yscs Api";
                        break;
                    }
                    if (tmprtn.ContainsKey("error_msg")) sb.AppendLine((string)tmprtn["error_msg"]);
                    useYscsApi = true;
                }

                //yadrapi
                if (!useYadrApi)
                {//请将通信工具的termb.dll及依赖的dll置于cs所在的工程中。
                    // Yadr is also tried once. It opens its own port values internally rather than
                    // using localport.
                    tmprtn = ReadCardByYadr();
                    if (tmprtn.ContainsKey("card_info"))
                    {
                        port = localport;
                        rtn["card_info"] = tmprtn["card_info"];
                        rtn["device_msg"] = $"YadrApi";
                        break;
                    }
                    if (tmprtn.ContainsKey("error_msg")) sb.AppendLine((string)tmprtn["error_msg"]);
                    useYadrApi = true;
                }
            }

            // error_msg is attached only when neither card_info nor decodeId was obtained and
            // either port is still -1 or some reader reported an error. A result that ends with
            // card_info never carries error_msg, even when earlier readers failed.
            if ((port == -1 || sb.Length > 0) && !(rtn.ContainsKey("card_info")) && !(rtn.ContainsKey("decodeId")))
            {
                rtn["error_msg"] = sb.ToString();
            }
            return rtn;
        }
        #region 银安科技api demo
        //--接口需放到 C:\Windows\SysWOW64\ 
        private static Dictionary<string, object> ReadCardByYadr()
        {
            // The single failure text is kept in backmsg and copied to error_msg at the end. A
            // result can therefore hold both card_info and error_msg when only the photo step
            // failed.
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            string backmsg = "";
            try
            {
                // Every entry point below is bound by its exported name before any device call. A
                // missing export throws into the catch and gives the DLL-load message.
                DllInvoke objDllInvoke = new DllInvoke("yadr/termb.dll");
                Yadrapi.InitComm aInitComm = (Yadrapi.InitComm)objDllInvoke.Invoke("InitComm", typeof(Yadrapi.InitComm));
                Yadrapi.CloseComm aCloseComm = (Yadrapi.CloseComm)objDllInvoke.Invoke("CloseComm", typeof(Yadrapi.CloseComm));
                Yadrapi.Authenticate aAuthenticate = (Yadrapi.Authenticate)objDllInvoke.Invoke("Authenticate", typeof(Yadrapi.Authenticate));
                Yadrapi.Read_Content aRead_Content = (Yadrapi.Read_Content)objDllInvoke.Invoke("Read_Content", typeof(Yadrapi.Read_Content));
                // The exports used here are named GetName, GetIDNo, GetSex and so on. Those
                // strings, not the delegate type names, must match the DLL.
                Yadrapi.GetPeopleNameI aGetPeopleName = (Yadrapi.GetPeopleNameI)objDllInvoke.Invoke("GetName", typeof(Yadrapi.GetPeopleNameI));
                Yadrapi.GetPeopleIDCodeI aGetPeopleIDCode = (Yadrapi.GetPeopleIDCodeI)objDllInvoke.Invoke("GetIDNo", typeof(Yadrapi.GetPeopleIDCodeI));
                Yadrapi.GetPeopleAddressI aGetPeopleAddress = (Yadrapi.GetPeopleAddressI)objDllInvoke.Invoke("GetAddress", typeof(Yadrapi.GetPeopleAddressI));
                Yadrapi.GetPeopleSexI aGetPeopleSex = (Yadrapi.GetPeopleSexI)objDllInvoke.Invoke("GetSex", typeof(Yadrapi.GetPeopleSexI));
                Yadrapi.GetPeopleNationI aGetPeopleNation = (Yadrapi.GetPeopleNationI)objDllInvoke.Invoke("GetNation", typeof(Yadrapi.GetPeopleNationI));
                Yadrapi.GetPeopleBirthdayI aGetPeopleBirthday = (Yadrapi.GetPeopleBirthdayI)objDllInvoke.Invoke("GetBornDate", typeof(Yadrapi.GetPeopleBirthdayI));
                Yadrapi.GetDepartmentI aGetDepartment = (Yadrapi.GetDepartmentI)objDllInvoke.Invoke("GetSignGov", typeof(Yadrapi.GetDepartmentI));
                Yadrapi.GetStartDateI aGetStartDate = (Yadrapi.GetStartDateI)objDllInvoke.Invoke("GetStartDate", typeof(Yadrapi.GetStartDateI));
                Yadrapi.GetEndDateI aGetEndDate = (Yadrapi.GetEndDateI)objDllInvoke.Invoke("GetEndDate", typeof(Yadrapi.GetEndDateI));
                // Removes any photo left from an earlier read so the wait loop below only sees a
                // file produced by this read. Both case spellings are deleted.
                if (File.Exists("zp.bmp")) File.Delete("zp.bmp");
                if (File.Exists("ZP.BMP")) File.Delete("ZP.BMP");
                // Three values are tried in order. Before each one the code waits 100 ms and
                // closes the port. The first InitComm returning 0 stops the loop; if all three
                // fail, iOpenResult holds the last result.
                int[] testbaude = new int[3] { 2101, 2401, 2201 };
                int iOpenResult = -1;
                foreach (int baude in testbaude)
                {
                    System.Threading.Thread.Sleep(100);
                    aCloseComm();
                    iOpenResult = aInitComm(baude);
                    if (iOpenResult == 0) break;
                }

                // In this library 0 means success for InitComm, Authenticate and Read_Content,
                // unlike Termb, where an open returns 1.
                if (iOpenResult == 0)
                {
                    int authenticate = aAuthenticate();
                    if (authenticate == 0)
                    {
                        // Once Read_Content(1) succeeds, the getters return ANSI string pointers
                        // owned by the library. Each one is copied into a managed string and
                        // trimmed.
                        int status = aRead_Content(1);
                        if (status == 0)
                        {
                            IdCardInfo cardInfo = new IdCardInfo();
                            cardInfo.Name = cardInfo.custName = Marshal.PtrToStringAnsi(aGetPeopleName()).Trim();
                            cardInfo.certiNumber = Marshal.PtrToStringAnsi(aGetPeopleIDCode()).Trim();
                            cardInfo.gender = Marshal.PtrToStringAnsi(aGetPeopleSex()).Trim();
                            // Sex becomes "1" when the gender text is 男 and "0" for anything else,
                            // including an empty string.
                            cardInfo.Sex = cardInfo.gender.Equals("男") ? "1" : "0";
                            cardInfo.nation = Marshal.PtrToStringAnsi(aGetPeopleNation()).Trim();
                            cardInfo.born = cardInfo.birthday = Marshal.PtrToStringAnsi(aGetPeopleBirthday()).Trim();
                            cardInfo.Police = Marshal.PtrToStringAnsi(aGetDepartment()).Trim();
                            cardInfo.address = Marshal.PtrToStringAnsi(aGetPeopleAddress()).Trim();
                            cardInfo.Activity = cardInfo.ActivityFrom = Marshal.PtrToStringAnsi(aGetStartDate()).Trim();
                            cardInfo.ActivityL = cardInfo.ActivityLTo = Marshal.PtrToStringAnsi(aGetEndDate()).Trim();
                            // Checks for the photo file up to six times with 200 ms between
                            // checks, so it waits at most about 1.2 seconds. It stops as soon as
                            // either spelling exists.
                            int imgreadstat = 0;//最多读取图片6次
                            //GetPhotoBMP中有提示要等200ms
                            while (imgreadstat <= 5)
                            {
                                if (File.Exists("ZP.BMP") || File.Exists("zp.bmp")) break;
                                System.Threading.Thread.Sleep(200);
                                imgreadstat++;
                            }
                            // Prefers the lower-case name. If neither file exists, opening ZP.BMP
                            // throws, and the catch below records the photo failure while
                            // card_info is still returned.
                            string imgpath = "zp.bmp";
                            if (!File.Exists(imgpath)) imgpath = "ZP.BMP";

                            try
                            {
                                // The file is read with one Read call and stored as Base64. An
                                // empty file leaves photo unset and adds no message.
                                using (FileStream picStream = new FileStream(imgpath, FileMode.Open))
                                {
                                    long picLength = picStream.Length;
                                    if (picLength > 0)
                                    {
                                        byte[] data = new byte[picLength];
                                        picStream.Read(data, 0, data.Length);
                                        cardInfo.photo = Convert.ToBase64String(data);
                                        picStream.Close();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                backmsg = "银安科技API：读取图像失败！请检查通信工具所在目录是否有写入权限！";
                            }
                            rtn["card_info"] = cardInfo;
                        }
                        else
                        {
                            backmsg = $"银安科技API：{status}读卡失败！";
                        }
                    }
                    else
                    {
                        backmsg = "银安科技API：选卡失败，请确认正确放置身份证！";
                    }
                    // Runs whenever the port was opened, whether authentication and reading
                    // succeeded or not.
                    aCloseComm();
                }
                else
                {
                    backmsg = $"银安科技API：打开串口{port}失败！";
                }
                objDllInvoke.freeLib();
            }
            catch (Exception ex)
            {
                // Any exception in the block, not only a failed load, ends here and produces this
                // message.
                backmsg = "银安科技API：DLL加载失败！";
            }
            if (backmsg != "") rtn["error_msg"] = backmsg;
            return rtn;
        }
        #endregion

        #region 南京亿数 api demo
        //可参考termb
        //return 0为正确，非0失败，
        //接口需放到 C:\Windows\SysWOW64\
        public static Dictionary<string, object> ReadCardByYscs()
        {
            // Follows the same pattern as the other readers: card_info on success, and a single
            // backmsg copied to error_msg otherwise.
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            string backmsg = "";
            try
            {
                DllInvoke objDllInvoke = new DllInvoke("yscs/CardReader.dll");

                // ReadCard performs the whole read in one call and returns an ANSI string. "0"
                // means success; any other text is taken as the failure reason and prefixed into
                // error_msg.
                Yscsapi.ReadCard aReadCard = (Yscsapi.ReadCard)objDllInvoke.Invoke("ReadCard", typeof(Yscsapi.ReadCard));
                IntPtr backinfo = aReadCard();
                string rtnstatus = Marshal.PtrToStringAnsi(backinfo);
                if (!rtnstatus.Equals("0"))
                {
                    backmsg = "南京亿数API：" + rtnstatus;
                }
                else
                {
                    // Field getters are bound only after a successful read. Their strings are
                    // stored exactly as returned, without the Trim the other readers apply.
                    Yscsapi.NameL aGetName = (Yscsapi.NameL)objDllInvoke.Invoke("NameL", typeof(Yscsapi.NameL));
                    Yscsapi.SexL aGetSex = (Yscsapi.SexL)objDllInvoke.Invoke("SexL", typeof(Yscsapi.SexL));
                    Yscsapi.NationL aGetNationl = (Yscsapi.NationL)objDllInvoke.Invoke("NationL", typeof(Yscsapi.NationL));
                    Yscsapi.BornL aGetBirthday = (Yscsapi.BornL)objDllInvoke.Invoke("BornL", typeof(Yscsapi.BornL));
                    Yscsapi.CardNo aGetIDCode = (Yscsapi.CardNo)objDllInvoke.Invoke("CardNo", typeof(Yscsapi.CardNo));
                    Yscsapi.Police aGetDepartment = (Yscsapi.Police)objDllInvoke.Invoke("Police", typeof(Yscsapi.Police));
                    Yscsapi.Address aGetAddress = (Yscsapi.Address)objDllInvoke.Invoke("Address", typeof(Yscsapi.Address));
                    Yscsapi.ActivityLFrom aGetStartDate = (Yscsapi.ActivityLFrom)objDllInvoke.Invoke("ActivityLFrom", typeof(Yscsapi.ActivityLFrom));
                    Yscsapi.ActivityLTo aGetEndDate = (Yscsapi.ActivityLTo)objDllInvoke.Invoke("ActivityLTo", typeof(Yscsapi.ActivityLTo));
                    Yscsapi.GetImage aGetImage = (Yscsapi.GetImage)objDllInvoke.Invoke("GetImage", typeof(Yscsapi.GetImage));
                    IdCardInfo cardInfo = new IdCardInfo();
                    cardInfo.Name = cardInfo.custName = Marshal.PtrToStringAnsi(aGetName());
                    cardInfo.certiNumber = Marshal.PtrToStringAnsi(aGetIDCode());
                    cardInfo.gender = Marshal.PtrToStringAnsi(aGetSex());
                    // Same rule as elsewhere: "1" only for 男.
                    cardInfo.Sex = cardInfo.gender.Equals("男") ? "1" : "0";
                    cardInfo.nation = Marshal.PtrToStringAnsi(aGetNationl());
                    cardInfo.birthday = Marshal.PtrToStringAnsi(aGetBirthday());
                    cardInfo.Police = Marshal.PtrToStringAnsi(aGetDepartment());
                    cardInfo.address = Marshal.PtrToStringAnsi(aGetAddress());
                    cardInfo.ActivityFrom = Marshal.PtrToStringAnsi(aGetStartDate());
                    cardInfo.ActivityLTo = Marshal.PtrToStringAnsi(aGetEndDate());
                    // The photo comes back from the library as a string and is stored unchanged.
                    // The file-based readers, by contrast, Base64-encode BMP bytes themselves.
                    cardInfo.photo = Marshal.PtrToStringAnsi(aGetImage());
                    rtn["card_info"] = cardInfo;
                }
                objDllInvoke.freeLib();
            }
            catch (Exception ex)
            {
                // Any exception here, whether from loading, binding or reading a field, produces
                // this one message.
                backmsg = "南京亿数API加载失败；如果使用的是南京亿数设备请联系支撑，否则请忽略";
            }
            if (backmsg != "") rtn["error_msg"] = backmsg;
            return rtn;
        }
        #endregion
        #region 飞瑞案例
        /// <summary>
        /// 飞瑞 Api使用案例
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> ReadCardByTermb()
        {
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            string backmsg = "";
            // Declared outside the try so that the finally block can close the port and free the
            // library even if a later step throws. Both stay null when loading fails early, and
            // the finally then skips them.
            DllInvoke objDllInvoke = null;
            TermbApi.CloseCommI aCloseComm = null;
            try
            {
                objDllInvoke = new DllInvoke("termb/termb.dll");
                TermbApi.InitCommI aInitCommI = (TermbApi.InitCommI)objDllInvoke.Invoke("InitComm", typeof(TermbApi.InitCommI));
                aCloseComm = (TermbApi.CloseCommI)objDllInvoke.Invoke("CloseComm", typeof(TermbApi.CloseCommI));
                TermbApi.AuthenticateI aAuthenticate = (TermbApi.AuthenticateI)objDllInvoke.Invoke("Authenticate", typeof(TermbApi.AuthenticateI));
                TermbApi.Read_ContentI aRead_Content = (TermbApi.Read_ContentI)objDllInvoke.Invoke("Read_Content", typeof(TermbApi.Read_ContentI));
                TermbApi.GetPeopleNameI aGetPeopleName = (TermbApi.GetPeopleNameI)objDllInvoke.Invoke("GetPeopleName", typeof(TermbApi.GetPeopleNameI));
                TermbApi.GetPeopleIDCodeI aGetPeopleIDCode = (TermbApi.GetPeopleIDCodeI)objDllInvoke.Invoke("GetPeopleIDCode", typeof(TermbApi.GetPeopleIDCodeI));
                TermbApi.GetPeopleAddressI aGetPeopleAddress = (TermbApi.GetPeopleAddressI)objDllInvoke.Invoke("GetPeopleAddress", typeof(TermbApi.GetPeopleAddressI));
                TermbApi.GetPeopleSexI aGetPeopleSex = (TermbApi.GetPeopleSexI)objDllInvoke.Invoke("GetPeopleSex", typeof(TermbApi.GetPeopleSexI));
                TermbApi.GetPeopleNationI aGetPeopleNation = (TermbApi.GetPeopleNationI)objDllInvoke.Invoke("GetPeopleNation", typeof(TermbApi.GetPeopleNationI));
                TermbApi.GetPeopleBirthdayI aGetPeopleBirthday = (TermbApi.GetPeopleBirthdayI)objDllInvoke.Invoke("GetPeopleBirthday", typeof(TermbApi.GetPeopleBirthdayI));
                TermbApi.GetDepartmentI aGetDepartment = (TermbApi.GetDepartmentI)objDllInvoke.Invoke("GetDepartment", typeof(TermbApi.GetDepartmentI));
                TermbApi.GetStartDateI aGetStartDate = (TermbApi.GetStartDateI)objDllInvoke.Invoke("GetStartDate", typeof(TermbApi.GetStartDateI));
                TermbApi.GetEndDateI aGetEndDate = (TermbApi.GetEndDateI)objDllInvoke.Invoke("GetEndDate", typeof(TermbApi.GetEndDateI));
                TermbApi.GetPhotoBMPI aGetPhotoBMP = (TermbApi.GetPhotoBMPI)objDllInvoke.Invoke("GetPhotoBMP", typeof(TermbApi.GetPhotoBMPI));

                // Opens the value held in the static port field, which readCard sets just before
                // calling. The 300 ms pause follows the open whatever its result.
                int iOpenResult = aInitCommI(port);
                System.Threading.Thread.Sleep(300); //根据官方DEMO添加
                if (iOpenResult == 1)
                {
                    int authresult = aAuthenticate();
                    // Authenticate signals success with 144, while open and Read_Content in this
                    // library signal it with 1.
                    const int authok = 144;     //验证成功

                    if (authresult == authok)
                    {
                        int status = aRead_Content(1);//读取二代证基本信息,不读图片做快速读码
                        if (status == 1)
                        {
                            IdCardInfo cardInfo = new IdCardInfo();
                            // Each getter fills a byte buffer supplied by the caller with ANSI
                            // text. Bytes it does not use stay zero and are stripped after
                            // decoding. Address and issuing office get 256 bytes; the other text
                            // fields get 100.
                            byte[] aAddress = new byte[256];
                            aGetPeopleAddress(aAddress, 256);
                            byte[] aPeopleName = new byte[100];
                            aGetPeopleName(aPeopleName, 100);
                            byte[] aPeopleIDCode = new byte[100];
                            aGetPeopleIDCode(aPeopleIDCode, 100);
                            byte[] aPeopleSex = new byte[100];
                            aGetPeopleSex(aPeopleSex, 100);
                            byte[] aBirthday = new byte[100];
                            aGetPeopleBirthday(aBirthday, 100);
                            byte[] aPeopleNation = new byte[100];
                            aGetPeopleNation(aPeopleNation, 100);
                            byte[] aDepartment = new byte[256];
                            aGetDepartment(aDepartment, 256);
                            byte[] aStartDate = new byte[100];
                            aGetStartDate(aStartDate, 100);
                            byte[] aEndDate = new byte[100];
                            aGetEndDate(aEndDate, 100);
                            // GetPhotoBMP writes up to 102400 bytes and returns the count. Only
                            // that many bytes are copied into photo, so a count of 0 gives an
                            // empty array.
                            byte[] photoBuffer = new byte[102400];
                            int photoLength = aGetPhotoBMP(photoBuffer, 102400);
                            byte[] photo = new byte[photoLength];

                            if (photoLength > 0)
                            {
                                for (int j = 0; j < photoLength; j++)
                                {
                                    photo[j] = photoBuffer[j];

                                }
                            }
                            else
                            {
                                //处理读取未签证的照片
                                if (!(Encoding.Default.GetString(aPeopleName).Replace("\0", "").Trim().Equals("")))
                                {
                                    // When no photo came back but a name was read, the content is
                                    // read again with mode 7 and the photo is fetched once more.
                                    // If that also returns 0 bytes, photo stays empty and encodes
                                    // to an empty string.
                                    status = aRead_Content(7);//读取未签证二代证
                                    photoLength = aGetPhotoBMP(photoBuffer, 102400);
                                    photo = new byte[photoLength];
                                    if (photoLength != 0)
                                    {
                                        for (int j = 0; j < photoLength; j++)
                                        {
                                            photo[j] = photoBuffer[j];
                                        }
                                    }
                                }
                            }
                            // Encoding.Default turns the ANSI bytes into text. Removing NUL
                            // characters drops the zero fill, so Trim only has to deal with real
                            // padding.
                            cardInfo.address = (Encoding.Default.GetString(aAddress).Replace("\0", "").Trim());
                            cardInfo.Name = cardInfo.custName = Encoding.Default.GetString(aPeopleName).Replace("\0", "").Trim();
                            cardInfo.certiNumber = Encoding.Default.GetString(aPeopleIDCode).Replace("\0", "").Trim();
                            cardInfo.gender = Encoding.Default.GetString(aPeopleSex).Replace("\0", "").Trim();
                            // Sex is derived from the decoded gender text, so it relies on that
                            // text being exactly 男 after trimming.
                            cardInfo.Sex = cardInfo.gender.Equals("男") ? "1" : "0";
                            cardInfo.nation = Encoding.Default.GetString(aPeopleNation).Replace("\0", "").Trim();
                            cardInfo.Police = Encoding.Default.GetString(aDepartment).Replace("\0", "").Trim();
                            cardInfo.born = cardInfo.birthday = Encoding.Default.GetString(aBirthday).Replace("\0", "").Trim();
                            cardInfo.ActivityFrom = Encoding.Default.GetString(aStartDate).Replace("\0", "").Trim();
                            cardInfo.ActivityLTo = Encoding.Default.GetString(aEndDate).Replace("\0", "").Trim();
                            cardInfo.photo = Convert.ToBase64String(photo).TrimEnd((char[])null);

                            rtn["card_info"] = cardInfo;
                        }
                        else
                        {
                            // The raw status is included in the message to help tell a missing
                            // card from other read failures.
                            backmsg = "TermbApi：串口打开但读卡过程失败 status:" + status + "，请确认是否有放置身份证后重试";
                        }
                    }
                    else
                    {
                        backmsg = "TermbApi：设备验证失败或未放置身份证，请重试！";
                    }
                }
                else
                {
                    backmsg = "TermbApi：打开端口：" + port + "失败！";
                }
                // A 500 ms pause follows every attempt that got past binding, before the finally
                // block closes the port.
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                // Any exception, whether in loading the DLL or during the read, gives this
                // message.
                backmsg = $"TermbAPI:DLL初始化失败，可能是不兼容的设备";
            }
            finally
            {
                // Closing and freeing happen in finally, so they run on every path, including
                // after an exception.
                if (aCloseComm != null) aCloseComm();
                if (objDllInvoke != null) objDllInvoke.freeLib();
            }
            if (backmsg != "") rtn["error_msg"] = backmsg;
            return rtn;

        }

        #endregion
        #region 数安通系列（准备弃用，转非生体模式为生体模式 新中新/森锐/赛孚  精伦/飞瑞 ）

        /// <summary>
        /// 参考案例方法
        /// </summary>
        /// <param name="localport"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ReadCardByJlSdtApi(int localport)
        {
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            string backmsg = "";
            // Kept outside the try for the same reason as in ReadCardByTermb: the finally block
            // must be able to release them.
            DllInvoke objDllInvoke = null;
            JlSdtApi.CloseComm aCloseComm = null;
            try
            {
                objDllInvoke = new DllInvoke("jlsdtapi/sdtapi.dll");
                JlSdtApi.InitComm aInitComm = (JlSdtApi.InitComm)objDllInvoke.Invoke("InitComm", typeof(JlSdtApi.InitComm));
                aCloseComm = (JlSdtApi.CloseComm)objDllInvoke.Invoke("CloseComm", typeof(JlSdtApi.CloseComm));
                JlSdtApi.Authenticate aAuthenticate = (JlSdtApi.Authenticate)objDllInvoke.Invoke("Authenticate", typeof(JlSdtApi.Authenticate));
                JlSdtApi.ReadBaseInfos aReadBaseInfo = (JlSdtApi.ReadBaseInfos)objDllInvoke.Invoke("ReadBaseInfos", typeof(JlSdtApi.ReadBaseInfos));
                // Unlike ReadCardByTermb, the port comes from the parameter, not from the static
                // field.
                int iOpenResult = aInitComm(localport);
                System.Threading.Thread.Sleep(300);
                if (iOpenResult == 1)
                {
                    int authresult = aAuthenticate();
                    bool istrue = (authresult == 1 ? true : true);//根据官方DEMO添加
                    if (istrue)
                    {
                        // Output buffers are sized per field with room for a terminating byte, for
                        // example 30 + 1 for the name and 35 + 35 + 1 for the address.
                        // ReadBaseInfos writes ANSI text into all nine.
                        byte[] name = new byte[30 + 1];
                        byte[] sex = new byte[2 + 1];
                        byte[] nation = new byte[3 + 7];
                        byte[] born = new byte[8 + 1];
                        byte[] IDCardNo = new byte[9 + 9 + 1];
                        byte[] address = new byte[35 + 35 + 1];
                        byte[] grantDept = new byte[30 + 1];
                        byte[] UserLifeBegin = new byte[8 + 1];
                        byte[] UserLifeEnd = new byte[8 + 1];
                        // Removes a photo.bmp left in the working directory before the read.
                        if (File.Exists("photo.bmp")) File.Delete("photo.bmp");
                        int status = aReadBaseInfo(name, sex, nation, born, IDCardNo, address, grantDept, UserLifeBegin, UserLifeEnd);
                        // Any positive status counts as a successful read.
                        if (status > 0)
                        {
                            IdCardInfo cardInfo = new IdCardInfo();
                            cardInfo.address = Encoding.Default.GetString(address).Replace("\0", "").Trim();
                            cardInfo.Name = cardInfo.custName = Encoding.Default.GetString(name).Replace("\0", "").Trim();
                            cardInfo.certiNumber = Encoding.Default.GetString(IDCardNo).Replace("\0", "").Trim();
                            cardInfo.gender = Encoding.Default.GetString(sex).Replace("\0", "").Trim();
                            cardInfo.Sex = cardInfo.gender.Equals("男") ? "1" : "0";
                            cardInfo.nation = Encoding.Default.GetString(nation).Replace("\0", "").Trim();
                            cardInfo.Police = Encoding.Default.GetString(grantDept).Replace("\0", "").Trim();
                            cardInfo.born = cardInfo.birthday = Encoding.Default.GetString(born).Replace("\0", "").Trim();
                            cardInfo.ActivityFrom = Encoding.Default.GetString(UserLifeBegin).Replace("\0", "").Trim();
                            cardInfo.ActivityLTo = Encoding.Default.GetString(UserLifeEnd).Replace("\0", "").Trim();
                            try
                            {
                                // The photo is read from jlsdtapi/photo.bmp relative to the
                                // working directory and stored as Base64. If the file cannot be
                                // opened, card_info is still returned together with error_msg.
                                using (FileStream picStream = new FileStream(@"jlsdtapi/photo.bmp", FileMode.Open))
                                {
                                    long picLength = picStream.Length;
                                    if (picLength > 0)
                                    {
                                        byte[] data = new byte[picLength];
                                        picStream.Read(data, 0, data.Length);
                                        cardInfo.photo = Convert.ToBase64String(data);
                                        picStream.Close();
                                    }
                                }
                            }
                            catch (Exception e) { backmsg = "JlSdtApi：读取图像失败！请检查通信工具所在目录是否有写入权限！"; }
                            rtn["card_info"] = cardInfo;
                        }
                        else
                        {
                            backmsg = "JlSdtApi：串口打开并且通过验证，但读卡过程失败，请确认是否有放置身份证后重试";
                        }

                    }
                    else
                    {
                        backmsg = "JlSdtApi：串口打开但无法通过验证，请确认是否有放置身份证后重试";
                    }
                }
                else
                {
                    backmsg = $"JlSdtApi：开启串口{localport}失败，设备可能未连接或缺失驱动！";
                }
            }
            catch (Exception ex)
            {
                backmsg = "JlSdtApi：DLL加载失败！";
            }
            finally
            {
                // As in ReadCardByTermb, closing and freeing run on every path, including after an
                // exception.
                if (aCloseComm != null) aCloseComm();
                if (objDllInvoke != null) objDllInvoke.freeLib();
            }
            if (backmsg != "") rtn["error_msg"] = backmsg;
            return rtn;
        }
        /// <summary>
        /// Senter Api使用案例 1064 生体模式
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> ReadCardBySenter()
        {
            // Exceptions are caught silently here. A DLL that cannot be loaded therefore yields an
            // empty dictionary with neither card_info nor error_msg, and readCard records nothing
            // for this reader.
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            string backmsg = "";
            try
            {
                DllInvoke objDllInvoke = new DllInvoke("IDCardReaderSenter.dll");
                Senterapi.GetIDCardInfoInvoke aGetIDCardInfoInvoke = (Senterapi.GetIDCardInfoInvoke)objDllInvoke.Invoke("GetIDCardInfo", typeof(Senterapi.GetIDCardInfoInvoke));
                senterIdInfo aSenterIdInfo = new senterIdInfo();
                // GetIDCardInfo fills the senterIdInfo structure passed by reference in a single
                // call. A return of 0 means every field is available.
                int cardstat = aGetIDCardInfoInvoke(ref aSenterIdInfo);
                if (cardstat == 0)
                {
                    IdCardInfo aIdCardInfo = new IdCardInfo();

                    // The structure's fields hold UTF-16 bytes, so Encoding.Unicode is used here
                    // instead of Encoding.Default.
                    string frontstr = Encoding.Unicode.GetString(aSenterIdInfo.CertType).Replace("\0", "").Trim();
                    // The card type code maps "I" to "50", "J" to "4", and any other or empty
                    // value to "1".
                    if (frontstr != null && frontstr != "")
                    {
                        if ("I" == frontstr)
                        {
                            aIdCardInfo.certType = "50";
                        }
                        else if ("J" == frontstr)
                        {
                            aIdCardInfo.certType = "4";
                        }
                        else
                        {
                            aIdCardInfo.certType = "1";
                        }
                    }
                    else
                    {
                        aIdCardInfo.certType = "1";
                    }
                    aIdCardInfo.Name= aIdCardInfo.custName = Encoding.Unicode.GetString(aSenterIdInfo.Name).Replace("\0", "").Trim();
                    aIdCardInfo.address = Encoding.Unicode.GetString(aSenterIdInfo.Address).Replace("\0", "").Trim();
                    aIdCardInfo.certiNumber = Encoding.Unicode.GetString(aSenterIdInfo.IDCardNo).Replace("\0", "").Trim();
                    aIdCardInfo.gender = Encoding.Unicode.GetString(aSenterIdInfo.Sex).Replace("\0", "").Trim();
                    // Sex is taken from GenderCode as given, not derived from the gender text as
                    // the other readers do.
                    aIdCardInfo.Sex = Encoding.Unicode.GetString(aSenterIdInfo.GenderCode).Replace("\0", "").Trim();
                    aIdCardInfo.nation = Encoding.Unicode.GetString(aSenterIdInfo.Nation).Replace("\0", "").Trim();
                    aIdCardInfo.Police = Encoding.Unicode.GetString(aSenterIdInfo.GrantDept).Replace("\0", "").Trim();
                    aIdCardInfo.born = aIdCardInfo.birthday = Encoding.Unicode.GetString(aSenterIdInfo.Birthday).Replace("\0", "").Trim();
                    aIdCardInfo.ActivityFrom = Encoding.Unicode.GetString(aSenterIdInfo.ValidBegin).Replace("\0", "").Trim();
                    aIdCardInfo.ActivityLTo = Encoding.Unicode.GetString(aSenterIdInfo.ValidEnd).Replace("\0", "").Trim();

                    // imgBase64 already holds Base64 text. Trailing and leading NUL characters are
                    // trimmed first, then white space.
                    aIdCardInfo.photo = Encoding.Unicode.GetString(aSenterIdInfo.imgBase64).Trim((char)0).Trim();
                    rtn["card_info"] = aIdCardInfo;
                }
                else
                {
                    // Only positive codes produce a message. A negative code leaves backmsg empty,
                    // so the result is an empty dictionary.
                    if (cardstat > 0)
                    {
                        // A known code appends its description after the number; for example,
                        // cardstat 4 gives the prefix, then 4, then the text for code 4. An
                        // unknown code such as 2 gives only the prefix and the number.
                        Dictionary<int, string> dic = new Dictionary<int, string>();
                        dic[1] = "没有找到读卡器";
                        dic[4] = "识别不到身份证";
                        dic[5] = "识别到身份证，但读取身份证信息失败";
                        dic[6] = "读取身份证信息成功，但回写身份证图片到本地失败";
                        dic[128] = "寻卡失败；请确认是否放置了身份证！";
                        backmsg = $"SenterApi:操作失败：{cardstat}";
                        if (dic.ContainsKey(cardstat) && dic[cardstat] != null) backmsg += dic[cardstat];
                    }
                }
                objDllInvoke.freeLib();
            }
            catch (Exception ex)
            {
            }
            if (backmsg != "") rtn["error_msg"] = backmsg;
            return rtn;
        }
        /// <summary>
        /// SynApi 未兼容c#
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static unsafe Dictionary<string, object> ReadCardBySyn(int port)
        {
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            string backmsg = "";
            try
            {
                DllInvoke objDllInvoke = new DllInvoke("syn/Syn_IDCardRead.dll");
                Synapi.Syn_OpenPort aSyn_OpenPort = (Synapi.Syn_OpenPort)objDllInvoke.Invoke("Syn_OpenPort", typeof(Synapi.Syn_OpenPort));
                Synapi.Syn_ClosePort aSyn_ClosePort = (Synapi.Syn_ClosePort)objDllInvoke.Invoke("Syn_ClosePort", typeof(Synapi.Syn_ClosePort));
                Synapi.Syn_StartFindIDCard aSyn_StartFindIDCard = (Synapi.Syn_StartFindIDCard)objDllInvoke.Invoke("Syn_StartFindIDCard", typeof(Synapi.Syn_StartFindIDCard));
                Synapi.Syn_SelectIDCard aSyn_SelectIDCard = (Synapi.Syn_SelectIDCard)objDllInvoke.Invoke("Syn_SelectIDCard", typeof(Synapi.Syn_SelectIDCard));
                Synapi.Syn_ReadMsg aSyn_ReadMsg = (Synapi.Syn_ReadMsg)objDllInvoke.Invoke("Syn_ReadMsg", typeof(Synapi.Syn_ReadMsg));
                Synapi.Syn_DelPhotoFile aSyn_DelPhotoFile = (Synapi.Syn_DelPhotoFile)objDllInvoke.Invoke("Syn_DelPhotoFile", typeof(Synapi.Syn_DelPhotoFile));
                // A ten-element buffer that is passed to both the find call and the select call.
                char[] pucManaInfo = new char[4 + 6];
                // In this library every step returns 0 on success: open, find, select and read.
                // The first failing step stops the chain, and its status code goes into the
                // message.
                int iOpenResult = aSyn_OpenPort(port);
                if (iOpenResult == 0)
                {
                    int status = aSyn_StartFindIDCard(port, pucManaInfo, 0);
                    if (status == 0)
                    {
                        int selectstatus = aSyn_SelectIDCard(port, pucManaInfo, 0);
                        if (selectstatus == 0)
                        {
                            SynCardInfo IdCardData = new SynCardInfo();
                            // ReadMsg fills SynCardInfo by reference. Its character-array fields
                            // are turned into strings and stripped of NUL fill.
                            int readstatus = aSyn_ReadMsg(port, 0, ref IdCardData);//with the wlt
                            if (readstatus == 0)
                            {
                                IdCardInfo cardInfo = new IdCardInfo();
                                cardInfo.Name = cardInfo.custName = new string(IdCardData.Name).Replace("\0", "").Trim();
                                cardInfo.address = new string(IdCardData.Address).Replace("\0", "").Trim();
                                cardInfo.certiNumber = new string(IdCardData.IDCardNo).Replace("\0", "").Trim();
                                cardInfo.gender = new string(IdCardData.Sex).Replace("\0", "").Trim();
                                cardInfo.Sex = cardInfo.gender.Equals("男") ? "1" : "0";
                                cardInfo.nation = new string(IdCardData.Nation).Replace("\0", "").Trim();
                                cardInfo.Police = new string(IdCardData.GrandDept).Replace("\0", "").Trim();
                                cardInfo.born = cardInfo.birthday = new string(IdCardData.Born).Replace("\0", "").Trim();
                                cardInfo.ActivityFrom = new string(IdCardData.UserLifeBegin).Replace("\0", "").Trim();
                                cardInfo.ActivityLTo = new string(IdCardData.UserLifeEnd).Replace("\0", "").Trim();
                                try
                                {
                                    // The library reports the photo file name inside the
                                    // structure. The file is read whole and stored as Base64; a
                                    // failure to open it still leaves card_info in the result.
                                    string photoname = new string(IdCardData.PhotoFileName).Replace("\0", "").Trim();
                                    using (FileStream picStream = new FileStream(photoname, FileMode.Open))
                                    {
                                        long picLength = picStream.Length;
                                        byte[] data = new byte[picLength];
                                        picStream.Read(data, 0, data.Length);
                                        cardInfo.photo = Convert.ToBase64String(data);
                                        picStream.Close();
                                    }
                                }
                                catch (Exception e)
                                {
                                    backmsg = $"SynApi：读取图像失败！请检查通信工具所在目录是否有写入权限！";
                                }
                                rtn["card_info"] = cardInfo;
                            }
                            else
                            {
                                backmsg = $"SynApi：{readstatus}读卡失败！";
                            }
                        }
                        else
                        {
                            backmsg = $"SynApi：{selectstatus}选卡失败！请确认是否放置身份证后重试！";
                        }
                    }
                    else
                    {
                        backmsg = $"SynApi：{status}寻卡失败！请确认是否放置身份证后重试！";
                    }
                }
                else
                {
                    backmsg = $"SynApi：开启串口{port}失败，设备可能未连接或缺失驱动！";
                }
                // error_msg is written before the port is closed and the library freed. These
                // cleanup calls run only when no exception came first.
                if (backmsg != "") rtn["error_msg"] = backmsg;
                aSyn_ClosePort();
                objDllInvoke.freeLib();
            }
            catch (Exception ex)
            {
                // Any exception overwrites error_msg with this message. card_info that was already
                // stored is kept.
                rtn["error_msg"] = "新中新API试运行检测失败，如果使用的是新中新读卡器，请确认是否安装了新中新读卡器驱动，不是则忽略；";
            }
            return rtn;
        }
        /// <summary>
        /// sunrise 
        /// 仅返回测试是否能使用接口，返回测试是否能正常读取数据字典
        /// 不用False/true判断，原因是KeyNotExist检测问题
        /// </summary>
        /// <param name="usedecodeId"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ReadCardBySunrise(bool usedecodeId)
        {
            Dictionary<string, object> rtn = new Dictionary<string, object>();
            // Kept outside the try so that the finally block can free the library whichever catch
            // handled a failure.
            DllInvoke objDllInvoke = null;
            try
            {
                //CertReader/source引用修改配置文件参数[仅debug用]
                string path = System.Windows.Forms.Application.StartupPath + "/sunrise/CertReader.ini";
                // When the configuration file exists, its systemType setting is switched between
                // 1061 and 1035 according to usedecodeId. This is a plain text replacement over
                // the whole file, done before the DLL is loaded. If neither text is present, the
                // file is written back unchanged.
                if (File.Exists(path))
                {
                    StreamReader sr = new StreamReader(path);
                    string val = sr.ReadToEnd();
                    sr.Close();
                    StreamWriter sw = new StreamWriter(path, false);
                    if (usedecodeId)//是否需要解析数安通安全码
                    {
                        val = val.Replace("systemType=1061", "systemType=1035");
                    }
                    else
                    {
                        val = val.Replace("systemType=1035", "systemType=1061");
                    }
                    sw.Write(val);
                    sw.Close();
                }

                objDllInvoke = new DllInvoke("sunrise/CertReaderDll.dll");
                Sunriseapi.CRMAuReadCard aCRMAuReadCard = (Sunriseapi.CRMAuReadCard)objDllInvoke.Invoke("CRMAuReadCard", typeof(Sunriseapi.CRMAuReadCard));
                // Receives the library's JSON reply. It is passed as a reference to its first
                // element so the library writes into the whole 49999-byte array.
                byte[] act = new byte[49999];
                string methodCode = "1061";
                string appId = ConfigurationManager.AppSettings["appId"];//生产环境
                // dt is the Unix epoch converted to local time. Subtracting it from DateTime.Now
                // gives milliseconds since the epoch, which is sent as a decimal string.
                DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));//GMT时区
                long timestamp = (long)(DateTime.Now - dt).TotalMilliseconds;
                string times = timestamp.ToString();
                string key = ConfigurationManager.AppSettings["appKey"];
                string reqContent = "{'areaCode':'020','busiSerial':'12345','channelCode':'2001','clientIP':'','deviceModel':'llllllllsdfsdffsdfjka  sdfjfsdfsdfsddddddddddd','deviceSerial':'','osType':'','srcSystem':'CRM','staffCode':'110011','teminalType':'PC'}";
                // The signature is the uppercase hex SHA1 of methodCode, appId, reqContent, key
                // and the timestamp string, joined in that order. Changing the order or any piece
                // changes the signature.
                string signMsg = SHA1(methodCode + appId + reqContent + key + times);
                try
                {
                    // The status is only written to the console. Success is judged from the JSON
                    // in act, decoded with Encoding.Default.
                    int status = aCRMAuReadCard(methodCode.ToCharArray(), times.ToCharArray(), key.ToCharArray(), reqContent.ToCharArray(), signMsg.ToCharArray(), ref act[0]);
                    Console.WriteLine("status:" + status);
                    string info = Encoding.Default.GetString(act);
                    JObject jsdata = (JObject)JsonConvert.DeserializeObject(info);
                    Console.WriteLine("info:" + info);
                    // Each level is checked for null before use, so a reply without resultContent
                    // or certificate simply adds nothing to rtn.
                    if (jsdata["resultContent"] != null)
                    {
                        JObject resultContent = (JObject)jsdata["resultContent"];
                        if (resultContent["certificate"] != null)
                        {
                            string certxml = resultContent["certificate"].ToString();
                            // The certificate is Base64 3DES ciphertext, decrypted with the
                            // 3desKey setting in CBC mode and Decrypt3Des's default IV. If
                            // decryption fails, Decrypt3Des returns an empty string, LoadXml then
                            // throws, and the inner catch reports the failure.
                            string xmldata = Decrypt3Des(certxml, ConfigurationManager.AppSettings["3desKey"], CipherMode.CBC);
                            XmlDocument doc = new XmlDocument();
                            // Cleared so that loading the document does not fetch external
                            // resources it references.
                            doc.XmlResolver = null;
                            doc.LoadXml(xmldata);
                            // Converting the XML to JSON lets the certificate and callback
                            // elements be read as JObject properties below.
                            string jsonText = JsonConvert.SerializeXmlNode(doc);
                            Console.WriteLine("info:" + jsonText);
                            JObject certData = (JObject)JsonConvert.DeserializeObject(jsonText);
                            if (certData["certificate"] != null)
                            {
                                IdCardInfo cardInfo = new IdCardInfo();
                                JObject js = (JObject)certData["certificate"];
                                cardInfo.certType = (string)js["certType"];
                                cardInfo.Name = cardInfo.custName = (string)js["partyName"];
                                cardInfo.address = (string)js["certAddress"];
                                cardInfo.certiNumber = (string)js["certNumber"];
                                // A gender of "1" becomes 男 and any other value 女, while Sex keeps
                                // the raw code. A missing gender makes the Equals call throw into
                                // the inner catch.
                                cardInfo.gender = ((string)js["gender"]).Equals("1") ? "男" : "女";
                                cardInfo.nation = (string)js["nation"];
                                cardInfo.Police = (string)js["certOrg"];
                                cardInfo.born = cardInfo.birthday = (string)js["bornDay"];
                                cardInfo.Sex = (string)js["gender"];
                                cardInfo.ActivityFrom = (string)js["effDate"];
                                cardInfo.ActivityLTo = (string)js["expDate"];
                                cardInfo.photo = (string)js["identityPic"];
                                rtn["card_info"] = cardInfo;
                            }
                            // A callback element supplies decodeId and serverIP, stored as JSON
                            // tokens rather than strings. A single reply can set both card_info
                            // and decodeId.
                            if (certData["callback"] != null)
                            {
                                JObject js = (JObject)certData["callback"];
                                rtn["decodeId"] = js["decodeId"];
                                rtn["serverIP"] = js["serverIP"];
                            }
                        }
                        // A non-empty errorMsg is reported even when card data was also returned.
                        if (jsdata["errorMsg"] != null && !(((string)jsdata["errorMsg"]).Equals("")))
                        {
                            rtn["error_msg"] = $"森锐系列API：" + (string)jsdata["errorMsg"];
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The inner catch covers the device call, JSON parsing, decryption and XML
                    // conversion. The outer one covers rewriting the file, loading the DLL and
                    // binding.
                    rtn["error_msg"] = "森锐API：初始化串口失败,可能未连接设备，或者为不支持的设备；\n森锐API运行检测失败，如果使用的是森锐读卡器，请确认是否安装了森锐读卡器驱动！";
                }
            }
            catch (Exception ex)
            {
                rtn["error_msg"] = "森锐API试运行检测失败，如果使用的是森锐读卡器，请确认是否安装了森锐读卡器驱动，不是则忽略；";
            }
            finally
            {
                // The library is freed on every path once it was loaded, whichever catch ran.
                if (objDllInvoke != null) objDllInvoke.freeLib();
            }
            return rtn;
        }
        #endregion


        #region 得到机读卡号 （3DES解密）
        /// <summary>
        /// 得到机读卡号 （3DES解密）
        /// </summary>
        /// <param name="aStrString"></param>解密base64
        /// <param name="aStrKey"></param>
        /// <returns></returns>
        public static string Decrypt3Des(string aStrString, string aStrKey, CipherMode mode = CipherMode.CBC, byte[] iv = null)
        {
            // Padding is None, so the Base64 input must decode to a multiple of 8 bytes. Any
            // padding the sender added stays in the returned text. Any failure, such as bad key
            // hex, bad Base64 or a wrong length, returns an empty string instead of throwing.
            try
            {
                TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
                // The key is given as hex text. 3DES takes 16 or 24 bytes, which means 32 or 48
                // hex digits; any other length throws and gives an empty result.
                DES.Key = strToHexByte(aStrKey);
                DES.Mode = mode;
                DES.Padding = PaddingMode.None;
                if (mode == CipherMode.CBC)
                {
                    // When CBC is used without an explicit IV, a fixed built-in eight-byte IV is
                    // applied. Other modes leave the provider's IV untouched.
                    if (iv == null) iv = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 };
                    DES.IV = iv;
                }
                ICryptoTransform DESDecrypt = DES.CreateDecryptor();
                byte[] Buffer = Convert.FromBase64String(aStrString);
                // The decrypted bytes are read as UTF-8 and returned as one string.
                return Encoding.UTF8.GetString(DESDecrypt.TransformFinalBlock(Buffer, 0, Buffer.Length));
            }
            catch (Exception) { return string.Empty; }
        }
        /// <summary>
        /// Converts hex text to bytes two digits at a time after removing spaces. For example, "0A
        /// 1B" becomes "0A1B" and then the bytes 0x0A and 0x1B. Non-hex characters make
        /// Convert.ToByte throw, which Decrypt3Des turns into an empty result.
        /// </summary>
        private static byte[] strToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        /// <summary>        
        /// SHA1 加密，返回大写字符串        
        /// </summary>        
        /// <param name="content">需要加密字符串</param>        
        /// <returns>返回40位大写字符串</returns>        
        public static string SHA1(string content)
        {
            // Uses Encoding.Default for the text-to-bytes step. The Sunrise signature is built
            // through this overload.
            return SHA1(content, Encoding.Default);
        }
        /// <summary>        
        /// SHA1 加密，返回大写字符串        
        /// </summary>        
        /// <param name="content">需要加密字符串</param>        
        /// <param name="encode">指定加密编码</param>        
        /// <returns>返回40位大写字符串</returns>        
        public static string SHA1(string content, Encoding encode)
        {
            try
            {
                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] bytes_in = encode.GetBytes(content);
                byte[] bytes_out = sha1.ComputeHash(bytes_in);
                // BitConverter gives uppercase pairs joined by dashes, such as "A1-B2". Removing
                // the dashes leaves 40 uppercase hex digits for the 20-byte hash.
                string result = BitConverter.ToString(bytes_out);
                result = result.Replace("-", "");
                return result;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception that carries only the original
                // message text.
                throw new Exception("SHA1加密出错：" + ex.Message);
            }
        }
        /// <summary>
        /// Copies the first SizeOf(type) bytes into unmanaged memory and marshals them into a new
        /// instance of type. Extra bytes are ignored, and a shorter array returns null. For
        /// example, a 12-byte structure read from a 20-byte array uses bytes 0 to 11.
        /// </summary>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(type); //得到结构体的大小
            if (size > bytes.Length) //要转换的字节小于结构体的大小，直接返回空
            {
                return null;
            }
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);//分配结构体大小的内存空间
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, structPtr, size); //将byte[]数组拷贝到分配好的内存
            object obj = System.Runtime.InteropServices.Marshal.PtrToStructure(structPtr, type); //将内存空间转换为目标结构体
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr); //释放内存空间
            return obj;
        }
        #endregion
    }
}
