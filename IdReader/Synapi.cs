/*
 * Delegate signatures for the Syn reader library. They cover opening and closing the port, finding
 * and selecting the card, reading it into a SynCardInfo by reference, and deleting photo files.
 * Each read-side call takes the port number together with an iIfOpen flag.
 */
namespace IdReader
{
    class Synapi
    {
        //Syn接口定义
        /// <summary>
        /// 打开端口
        /// </summary>
        public delegate int Syn_OpenPort(int port);
        /// <summary>
        /// 读取第二代居名身份证卡的信息
        /// </summary>
        public delegate int Syn_ReadMsg(int port, int iIfOpen, ref SynCardInfo IDCardInfo);

        /// <summary>
        /// 关闭端口
        /// </summary>
        public delegate int Syn_ClosePort();

        /// <summary>
        /// 查找设备端卡片
        /// </summary>
        public delegate int Syn_StartFindIDCard(int port, char[] pucManaInfo, int iIfOpen);

        /// <summary>
        /// 卡短选择卡片
        /// </summary>
        public delegate int Syn_SelectIDCard(int port, char[] pucManaInfo, int iIfOpen);
        /// <summary>
        /// 删除设备和程序目录下的照片文件
        /// </summary>
        public delegate int Syn_DelPhotoFile();

    }
}
