/*
 * Gives two ways to reach the termb reader library. One is static P/Invoke bindings loaded from
 * termb/termb.dll through the process's DLL search path. The other is matching delegate types for
 * calling the same functions through pointers obtained at run time. The static path loads the
 * library lazily on the first call, so a missing file surfaces then as DllNotFoundException, not
 * at startup. The declarations describe a sequence: open the port, authenticate, start reading
 * with Read_Content, pull each field into a buffer, then release the port.
 */
using System.Runtime.InteropServices;

namespace IdReader
{
    /// <summary>
    /// Each getter writes into a byte array the caller allocates. Byte arrays are blittable, so the
    /// marshaler pins the array itself and the native writes land directly in it. strLen tells the
    /// library the buffer size, so the array must be at least that long, for example 30 bytes for a
    /// text field.
    /// </summary>
    class TermbApi
    {
        //Termb.dll的接口定义

        /// <summary>
        /// 初始化端口
        /// </summary>
        /// <param name="iPort">端口</param>
        /// <returns>0 -> 成功， 非0 -> 失败</returns>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int InitComm(int iPort);
        /// <summary>
        /// 释放端口
        /// </summary>
        /// <returns>0 -> 成功， 非0 -> 失败</returns>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int CloseComm();

        /// <summary>
        /// 连接读身份证模块
        /// </summary>
        /// <returns>0 -> 成功， 非0 -> 失败</returns>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int Authenticate();

        /// <summary>
        /// 开启读卡
        /// </summary>
        /// <param name="active">传0</param>
        /// <returns>0 -> 成功， 非0 -> 失败</returns>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int Read_Content(int active);
        /// <summary>
        /// EntryPoint maps this second managed name onto the same native Read_Content export.
        /// TC_Read_Content and Read_Content therefore run identical native code and differ only in
        /// name.
        /// </summary>
        [DllImport("termb/termb.dll", EntryPoint = "Read_Content", CharSet = CharSet.Ansi)]
        public static extern int TC_Read_Content(int active);

        /// <summary>
        /// 获取用户姓名
        /// </summary>
        /// <param name="str">接收用户姓名数组</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPeopleName(byte[] str, int strLen);

        /// <summary>
        /// 获取用户身份证号码
        /// </summary>
        /// <param name="str">接收身份证明字符串数组缓冲区</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPeopleIDCode(byte[] str, int strLen);

        /// <summary>
        /// 获取地址
        /// </summary>
        /// <param name="str">接受用户地址字符数组缓冲区</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPeopleAddress(byte[] str, int strLen);

        /// <summary>
        /// 获取用户性别
        /// </summary>
        /// <param name="str">接受用户性别字符串数组</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPeopleSex(byte[] str, int strLen);

        /// <summary>
        /// 获取用户民族
        /// </summary>
        /// <param name="str">接受用户民族字符数组</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPeopleNation(byte[] str, int strLen);

        /// <summary>
        /// 获取出身年月
        /// </summary>
        /// <param name="str">接受用户出身日期字符串数组</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPeopleBirthday(byte[] str, int strLen);

        /// <summary>
        /// 获取证件发证机关
        /// </summary>
        /// <param name="str">接受证件发证机关字符数组缓冲区</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetDepartment(byte[] str, int strLen);

        /// <summary>
        /// 获取证件有效开始日期
        /// </summary>
        /// <param name="str">接受证件有效开始日期字符串缓冲区</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetStartDate(byte[] str, int strLen);

        /// <summary>
        /// 获取证件有效截至日期
        /// </summary>
        /// <param name="str">接受证件有效截至日期字符串缓冲区</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetEndDate(byte[] str, int strLen);

        /// <summary>
        /// 获取公安部门信息
        /// </summary>
        /// <param name="str">接收公安部门信息缓冲区</param>
        /// <param name="strLen">传30</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetReserve(byte[] str, int strLen);

        /// <summary>
        /// 读取用户照片
        /// </summary>
        /// <param name="str">接收照片流的字节数组</param>
        /// <param name="strLen">传38556（文档表示，我暂时没实验出来怎么定）</param>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPhotoBMP(byte[] str, int strLen);

        /// <summary>
        /// 没用
        /// </summary>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int SetPhotoData(char[] str);

        /// <summary>
        /// 没用
        /// </summary>
        [DllImport("termb/termb.dll", CharSet = CharSet.Ansi)]
        public static extern int GetWltData(byte[] str);

        //动态加载termb.dll时使用的委托定义
        public delegate int InitCommI(int port);
        /// <summary>
        /// The delegates match the static imports in signature one for one, but GetReserve,
        /// SetPhotoData and GetWltData have no delegate form. Code using the dynamic path cannot
        /// reach those three functions.
        /// </summary>
        public delegate int CloseCommI();
        public delegate int AuthenticateI();
        public delegate int Read_ContentI(int active);
        public delegate int GetPeopleNameI(byte[] str, int strLen);
        public delegate int GetPeopleIDCodeI(byte[] str, int strLen);
        public delegate int GetPeopleAddressI(byte[] str, int strLen);
        public delegate int GetPeopleSexI(byte[] str, int strLen);
        public delegate int GetPeopleNationI(byte[] str, int strLen);
        public delegate int GetPeopleBirthdayI(byte[] str, int strLen);
        public delegate int GetDepartmentI(byte[] str, int strLen);
        public delegate int GetStartDateI(byte[] str, int strLen);
        public delegate int GetEndDateI(byte[] str, int strLen);
        /// <summary>
        /// The photo delegate keeps the same buffer-plus-length shape as the text getters. The
        /// array passed to it has to be sized for the 38556-byte length given above, not for the 30
        /// bytes used for text.
        /// </summary>
        public delegate int GetPhotoBMPI(byte[] str, int strLen);
    }
}
