using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;

namespace ClassLibrary1
{
    /// <summary>
    /// Lets setup and installutil find and run this installer.
    /// </summary>
    [RunInstaller(true)] 
    public class Installer1 : Installer
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindowEx", SetLastError = true)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, uint hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hwnd, uint wMsg, int wParam, int lParam);
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
        private static extern void SetForegroundWindow(IntPtr hwnd);

        private const int WM_COPYDATA = 0x4A;
        private System.ComponentModel.IContainer components = null;

        public Installer1()
        {
            InitializeComponent();
            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.Installer1_BeforeUninstall);
            this.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.Installer1_BeforeInstall);
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.Installer1_AfterInstall);

            this.AfterUninstall += new System.Configuration.Install.InstallEventHandler(this.Installer1_AfterUninstall);
        }

        private void Installer1_BeforeInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            // Matches on window title only, and only the first window with that title gets the
            // message.
            IntPtr ptr = FindWindow(null, "IdReaderShield");
            if (ptr != IntPtr.Zero)
                SendMessage(ptr, WM_COPYDATA, 0, 0);

            IntPtr ptr1 = FindWindow(null, "身份证阅读器通信工具.Net");
            if (ptr1 != IntPtr.Zero)
                SendMessage(ptr1, WM_COPYDATA, 0, 0);
        }

        private void Installer1_BeforeUninstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            IntPtr ptr = FindWindow(null, "IdReaderShield");
            if (ptr != IntPtr.Zero)
                SendMessage(ptr, WM_COPYDATA, 0, 0);

            IntPtr ptr1 = FindWindow(null, "身份证阅读器通信工具.Net");
            if (ptr1 != IntPtr.Zero)
                SendMessage(ptr1, WM_COPYDATA, 0, 0);
        }

        private void Installer1_AfterUninstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            RegistryKey localKey = Registry.LocalMachine;
            RegistryKey key = localKey.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            // DeleteValue throws when the value is absent, so the check keeps a second uninstall
            // from failing.
            if (key.GetValue("tortaviaIdReader") != null)
                key.DeleteValue("tortaviaIdReader");
            key.Close();
            localKey.Close();
        }

        private void Installer1_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            // Drops exactly one trailing character of targetdir, then appends the file name:
            // "C:\App\x" gives "C:\App\IdReaderShield.exe". A missing parameter throws on null and
            // an empty one throws on Substring(0, -1).
            string strTargetPath = Context.Parameters["targetdir"].Substring(0, Context.Parameters["targetdir"].Length - 1) + "IdReaderShield.exe";
            Process processDemo = new Process();
            processDemo.StartInfo.FileName = strTargetPath;
            // Start does not wait for the helper to exit, so setup continues at once.
            processDemo.Start();

            RegistryKey localKey = Registry.LocalMachine;
            RegistryKey key = localKey.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            // This value name must match the one deleted after uninstall, or the startup entry is
            // left behind.
            key.SetValue("tortaviaIdReader", strTargetPath);
            key.Close();
            localKey.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
