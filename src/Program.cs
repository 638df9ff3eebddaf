/*
 * Starts the settings window: a failed BLL.InitCfg ends the program at once, a failed BLL.InitBLL
 * only shows its message before startup continues, and BLL.Release runs once the FSettingNew form
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;

namespace Brivono.Algorithm.SolidWelding.UI
{
    static class Program
    {
        /// <summary>
        /// 程序入口：配置与料型从工作目录读取
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (!BLL.InitCfg())
                return;
            if (!BLL.InitBLL(out string msg, out List<int> cams, false, BLL.IsOffline, false))
                AppUtil.ShowErrorBox("初始化失败：" + msg);
            AppLog.Info("程序启动");
            Application.Run(new FSettingNew());
            BLL.Release();
        }
    }
}
