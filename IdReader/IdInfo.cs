using System.Runtime.InteropServices;

namespace IdReader
{
    /// <summary>
    /// Sunriseapi.readCard 的身份证信息结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct IdInfo
    {
    }
}
