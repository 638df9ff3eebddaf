using System.Collections.Generic;
using Brivono.Algorithm.Comm;
using Brivono.Socket.AOIClient;

namespace Brivono.Algorithm.SolidWelding
{
    /// <summary>
    /// 业务层：配置加载与检测线程
    /// </summary>
    public static class BLL
    {
        /// <summary>
        /// 检测线程，按建档料型初始化
        /// </summary>
        public static ChipWorkProcess CWP;

        /// <summary>
        /// 主窗口首次改变大小前为 true
        /// </summary>
        public static bool IsFirst = true;

        public static bool IsMinimized;

        public static bool IsOffline
        {
            get { return AppCfg.Cfg.isOffline; }
        }

        /// <summary>
        /// (Re)loads config.xml and the profiles it names.
        /// </summary>
        public static bool InitCfg()
        {
            return AppCfg.Instance.LoadCfg();
        }

        /// <summary>
        /// Makes the inspection worker for the edited profile and, when online, connects the
        /// platform store. This program opens no camera, so cams stays empty.
        /// </summary>
        public static bool InitBLL(out string msg, out List<int> cams, bool openCams, bool isOffline, bool autoRun)
        {
            msg = "";
            cams = new List<int>();
            var product = AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            if (product == null)
            {
                msg = "建档料型" + AppCfg.Cfg.setProductID + "不存在";
                return false;
            }
            CWP = new ChipWorkProcess();
            CWP.Init(product, true);
            if (!isOffline && !PlatformSocketClient.Instance.Connect(AppCfg.Cfg.platformDir))
            {
                msg = "平台连接失败：" + AppCfg.Cfg.platformDir;
                return false;
            }
            return true;
        }

        public static void Release()
        {
            CWP = null;
        }
    }
}
