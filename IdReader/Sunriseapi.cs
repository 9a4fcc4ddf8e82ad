/*
 * Binds SRIDreadcard.dll from the sunrise folder statically, for reading a card into an IdInfo and
 * for setting a server address. It also declares delegate signatures for the CRM connect, read and
 * disconnect calls.
 */
using System;
using System.Runtime.InteropServices;

namespace IdReader
{
    class Sunriseapi
    {
        //文件名：SRIDreadcard.dll 
        //获取身份证信息的函数，（该函数的调用过程最好是开在单独的线程里）。 

        [DllImport(@"sunrise/SRIDreadcard.dll", CharSet = CharSet.Ansi)]
        public static extern int readCard(ref IdInfo info, int iPort);

        [DllImport(@"sunrise/SRIDreadcard.dll", CharSet = CharSet.Ansi)]
        public static extern int setTheServer(char[] address, int port, char[] subaddr, int subport);

        /// <summary>
        /// IDCardInfo is a single byte passed by reference, so the native side receives that byte's
        /// address as its output location.
        /// </summary>
        public delegate int CRMAuReadCard(Char[] appId, Char[] timestamp, Char[] nonce, Char[] businessExt, Char[] signature,
            ref Byte IDCardInfo);
        public delegate int CRMConnect(Byte[] reinfo);
        public delegate int CRMDisconnect(Byte[] reinfo);

    }
}
