/*
 * Delegate signatures for a reader library where ReadCard and every field and image getter take no
 * arguments and return an IntPtr. The caller must convert each pointer into usable data itself.
 */
using System;

namespace IdReader
{
    class Yscsapi
    {
        public delegate IntPtr ReadCard();
        public delegate IntPtr CardNo();
        public delegate IntPtr NameL();
        public delegate IntPtr GetImage();
        public delegate IntPtr Address();
        public delegate IntPtr SexL();
        public delegate IntPtr NationL();
        public delegate IntPtr BornL();
        public delegate IntPtr Police();
        public delegate IntPtr ActivityLFrom();
        public delegate IntPtr ActivityLTo();
        public delegate IntPtr ActivityL();
    }
}
