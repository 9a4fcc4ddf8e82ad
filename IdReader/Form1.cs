using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace IdReader
{
    /// <summary>
    /// 通信工具主窗口：托盘图标，启动http服务，安装程序发来WM_COPYDATA时退出
    /// </summary>
    public class Form1 : Form
    {
        private const int WM_COPYDATA = 0x4A;
        public static Form1 f;
        private NotifyIcon notifyIcon;

        public Form1()
        {
            f = this;
            this.Text = "身份证阅读器通信工具.Net";
            this.Icon = SystemIcons.Application;
            notifyIcon = new NotifyIcon();
            notifyIcon.Icon = SystemIcons.Application;
            notifyIcon.Text = this.Text;
            notifyIcon.Visible = true;
            Thread thread = new Thread(MyHttpServer.RunServer);
            thread.IsBackground = true;
            thread.Start();
        }

        public void showTrayMsg(string title, string text, ToolTipIcon icon)
        {
            notifyIcon.ShowBalloonTip(3000, title, text, icon);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                notifyIcon.Visible = false;
                Application.Exit();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
