/*
 * Delegate signatures for YAdrApi.dll. Unlike termb, the text getters take no buffer and return an
 * IntPtr, so the caller turns each pointer into a string itself. Only the photo call fills a byte
 * array that the caller sizes. Authenticate serves both as a card check and as device
 * initialization.
 */
using System;

namespace IdReader
{
    /// <summary>
    /// The IntPtr getters return no length, so their text has to be read up to its terminating
    /// zero. For example, Marshal.PtrToStringAnsi does this and gives null for IntPtr.Zero instead
    /// of throwing, so a getter with nothing to return leads to a null string that callers must
    /// handle.
    /// </summary>
    class Yadrapi
    {
        //YAdrApi.dll的接口定义
        /// <summary>
        /// 初始化读取模块以及端口
        /// </summary>
        /// <param name="port">端口号，比如COM1传：1</param>
        /// <returns>0 -> 成功， 非0 -> 失败</returns>
        public delegate int InitComm(int port);

        /// <summary>
        /// 关闭端口，和初始化设备相对
        /// </summary>
        /// <returns>0 -> 成功， 非0 -> 失败</returns>
        public delegate int CloseComm();
        /// <summary>
        /// 开启读取内容，只包括用户名，性别，出生日期等信息
        /// </summary>
        /// <param name="active">传0</param>
        /// <returns>0 ->成功， 非0 ->失败</returns>
        public delegate int Read_Content(int active);

        /// <summary>
        /// 获取用户姓名
        /// </summary>
        public delegate IntPtr GetPeopleNameI();

        /// <summary>
        /// 获取用户性别
        /// </summary>
        public delegate IntPtr GetPeopleSexI();

        /// <summary>
        /// 获取用户民族
        /// </summary>
        public delegate IntPtr GetPeopleNationI();

        /// <summary>
        /// 获取用户出生日期
        /// </summary>
        public delegate IntPtr GetPeopleBirthdayI();

        /// <summary>
        /// 获取用户地址
        /// </summary>
        public delegate IntPtr GetPeopleAddressI();

        /// <summary>
        /// 获取用户身份ID
        /// </summary>
        public delegate IntPtr GetPeopleIDCodeI();

        /// <summary>
        /// 获取用户身份证发证单位
        /// </summary>
        public delegate IntPtr GetDepartmentI();

        /// <summary>
        /// 获取身份证起始时间
        /// </summary>
        public delegate IntPtr GetStartDateI();

        /// <summary>
        /// 获取身份证结束时间
        /// </summary>
        public delegate IntPtr GetEndDateI();

        /// <summary>
        /// 获取用户照片
        /// </summary>
        /// <param name="str">图片字节流接收</param>
        /// <param name="strLen">图片字节长度</param>
        public delegate int GetPhotoBMPI(byte[] str, int strLen);

        /// <summary>
        /// 验证是否有卡，也可以用来初始化设备
        /// </summary>
        /// <returns>0 ->成功， 非0 ->失败</returns>
        public delegate int Authenticate();
    }
}
