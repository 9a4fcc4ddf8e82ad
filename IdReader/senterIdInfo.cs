/*
 * Defines a fixed-layout struct for exchanging one record with native code through marshaling.
 * Each field is a byte buffer embedded inline, so the struct carries raw bytes only, and any text
 * decoding is left to the code that reads it.
 */
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace IdReader
{
    /// <summary>
    /// Sequential layout with Pack = 1 places the fields in declaration order with no padding, so
    /// each field's offset is the sum of the sizes before it: Sex starts at 64 and Nation at 72.
    /// The whole struct is 19546 bytes. Reordering a field or changing a SizeConst shifts every
    /// later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct senterIdInfo
    {
        /// <summary>
        /// ByValArray stores the bytes inside the struct rather than as a pointer. When the struct
        /// is marshaled from native memory, each array is created with exactly its SizeConst
        /// length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)] //name
        public byte[] Name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Sex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] Nation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] Birthday;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public byte[] IDCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] GrantDept;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] ValidBegin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] ValidEnd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public byte[] EName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] CertType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] CardVer;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] PassNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] IssueTimes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] AppendMsg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] GenderCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] NationCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] GrantDeptCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 510)]
        public byte[] PhotoFileName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] CardInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] FingerInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] SAMID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] DN;
        /// <summary>
        /// 0x4000 is 16384 bytes, more than all the preceding fields together (3162 bytes).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x4000)]
        public byte[] imgBase64;
    }
}
