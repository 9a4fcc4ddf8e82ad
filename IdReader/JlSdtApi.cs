/*
 * Declares delegate signatures for calling Sdtapi.dll: open a reader port, check whether a card is
 * ready, read the base card fields, and release the port.
 */
namespace IdReader
{
    /// <summary>
    /// Every call returns 0 on success. ReadBaseInfos fills nine byte arrays that the caller
    /// allocates beforehand, because the native side writes into them instead of returning strings.
    /// </summary>
    class JlSdtApi
    {
        //Sdtapi.dll接口定义
        /// <summary>
        /// 初始化端口
        /// </summary>
        /// <returns>读卡模块端口</returns>
        public delegate int InitComm(int port);
        /// <summary>
        /// 释放端口
        /// </summary>
        /// <returns>0 成功； 其它 失败</returns>
        public delegate int CloseComm();
        /// <summary>
        /// 检测阅读模块是否有卡
        /// </summary>
        /// <returns>0 卡就绪-正常； 非0 失败或无卡</returns>
        public delegate int Authenticate();
        /// <summary>
        /// 基本信息
        /// </summary>
        /// <param name="Name">姓名</param>
        /// <param name="Gender">性别</param>
        /// <param name="Folk">民族</param>
        /// <param name="BirthDay">出生日期</param>
        /// <param name="Code">身份证号码</param>
        /// <param name="Address">居住地址</param>
        /// <param name="Agency">证件公安机关</param>
        /// <param name="ExpireStart">身份证有效期起始日期</param>
        /// <param name="ExpireEnd">>身份证有效期截至日期</param>
        /// <returns>0 读卡待了成功； 其它 失败</returns>
        public delegate int ReadBaseInfos(byte[] Name, byte[] Gender, byte[] Folk, byte[] BirthDay,
            byte[] Code, byte[] Address, byte[] Agency, byte[] ExpireStart, byte[] ExpireEnd);
    }
}
