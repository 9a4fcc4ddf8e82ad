/*
 * Loads a native library by path when constructed and returns managed delegates for its exported
 * functions by name. The handle is released either by freeLib or by the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace IdReader
{
    public class DllInvoke
    {
        /// <summary>
        /// Module handle shared by Invoke and both release paths.
        /// </summary>
        private IntPtr hLib;
        [DllImport("kernel32.dll")]
        //LoadLibrary方法用于将指定的模块加载到调用进程的地址空间。加载的模块可以是DLL或者是EXE。
        public static extern IntPtr LoadLibrary(String path);
        [DllImport("kernel32.dll")]
        //GetProcAddress方法检索一个动态链接库（DLL）中的输出库函数地址。
        public static extern IntPtr GetProcAddress(IntPtr lib, String funcName);
        [DllImport("kernel32.dll")]
        // FreeLibrary用于释放指定的动态链接库（DLL）模块，减少其引用计数，当引用计数为0时，释放该DLL所占用的内存。
        public static extern bool FreeLibrary(IntPtr lib);

        public DllInvoke(String DLLPath)
        {
            //使用DLL文件路径获取指向此DLL的操作句柄
            hLib = LoadLibrary(DLLPath);
        }

        public void freeLib()
        {
            FreeLibrary(hLib);
            // Stops the finalizer so the handle is not freed a second time.
            GC.SuppressFinalize(this);
        }
        //析构函数
        ~DllInvoke()
        {
            //调用API函数FreeLibrary释放Dll文件
            FreeLibrary(hLib);
        }

        public Delegate Invoke(string APIName, Type t)
        {
            IntPtr api = GetProcAddress(hLib, APIName);
            // Zero means the name is not exported, so fail with that name.
            if (api == IntPtr.Zero)
            {
                throw (new Exception("无法找到指定函数入口地址：" + APIName));
            }
            // t must be a delegate type matching the native signature.
            return Marshal.GetDelegateForFunctionPointer(api, t);
        }
    }
}
