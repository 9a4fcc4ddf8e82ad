using System.Runtime.InteropServices;

namespace IdReader
{
    /// <summary>
    /// Syn_ReadMsg 填充的身份证信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SynCardInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] Name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] Sex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Nation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public char[] Born;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public char[] Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public char[] IDCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] GrandDept;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public char[] UserLifeBegin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public char[] UserLifeEnd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public char[] PhotoFileName;
    }
}
