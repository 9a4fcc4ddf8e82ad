/*
 * Delegate signatures for senter.dll: card data fills a senterIdInfo by reference, and the serial
 * number fills a byte buffer.
 */
namespace IdReader
{
    class Senterapi
    {
        //senter.dll的接口方法定义
        /// <summary>
        /// 读取身份证信息 
        /// </summary>
        public delegate int GetIDCardInfoInvoke(ref senterIdInfo info);
        /// <summary>
        /// 获取设备序列号
        /// </summary>
        public delegate int GetSNInvoke(byte[] info);
    }
}
