using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Brivono.Socket.AOIClient;

namespace Brivono.Algorithm.Comm
{
    /// <summary>
    /// 系统配置，保存在工作目录的 config.xml；料型档案各自保存在 &lt;id&gt;/product.xml
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// 料型ID列表，加载时按此读取各料型档案
        /// </summary>
        public List<int> productIDs = new List<int>();
        /// <summary>
        /// 当前建档（调参）料型ID
        /// </summary>
        public int setProductID;
        /// <summary>
        /// 当前在检料型ID
        /// </summary>
        public int currrentProductID;
        /// <summary>
        /// 模板料型ID
        /// </summary>
        public int modelProductID;
        /// <summary>
        /// 存图模式：0不保存原图 1保存一套图 2保存所有套图
        /// </summary>
        public int saveMode;
        /// <summary>
        /// 默认测试图片文件夹
        /// </summary>
        public string singleImgPath = "";
        public bool onlyRough;
        public bool procAll;
        public bool showMode = true;
        /// <summary>
        /// 离线：不连接平台
        /// </summary>
        public bool isOffline = true;
        /// <summary>
        /// 平台文件库所在文件夹
        /// </summary>
        public string platformDir = "";

        [XmlIgnore]
        public List<ProductInfo> products = new List<ProductInfo>();

        [XmlIgnore]
        public ProductInfo CurrProduct
        {
            get { return GetProduct(currrentProductID); }
        }

        public ProductInfo GetProduct(int id)
        {
            return products.FirstOrDefault(p => p.id == id);
        }
    }

    /// <summary>
    /// 配置的读写
    /// </summary>
    public class AppCfg
    {
        public const string CfgFile = "config.xml";

        public static AppCfg Instance { get; } = new AppCfg();

        public static ConfigInfo Cfg { get; private set; } = new ConfigInfo();

        public static string ProductFile(int id)
        {
            return id + "/product.xml";
        }

        /// <summary>
        /// Reads config.xml and every profile it names; a profile whose file is missing is left
        /// out of the list and logged.
        /// </summary>
        public bool LoadCfg()
        {
            try
            {
                var cfg = APSerializer.XmlDeserialize<ConfigInfo>(CfgFile);
                foreach (int id in cfg.productIDs)
                {
                    if (File.Exists(ProductFile(id)))
                    {
                        cfg.products.Add(APSerializer.XmlDeserialize<ProductInfo>(ProductFile(id)));
                    }
                    else
                    {
                        AppLog.Error("料型档案不存在：" + ProductFile(id));
                    }
                }
                Cfg = cfg;
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("读取配置失败：" + ex);
                AppUtil.ShowErrorBox("读取配置失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes config.xml and every profile. With upload the edited profile's product.xml, or
        /// with all every file of its folder, is also sent to the platform.
        /// </summary>
        public bool SaveCfg(bool upload = false, bool all = false)
        {
            try
            {
                Cfg.productIDs = Cfg.products.Select(p => p.id).ToList();
                APSerializer.XmlSerialize(Cfg, CfgFile);
                foreach (var p in Cfg.products)
                {
                    Directory.CreateDirectory(p.id.ToString());
                    APSerializer.XmlSerialize(p, ProductFile(p.id));
                }
                if (upload)
                {
                    var p = Cfg.GetProduct(Cfg.setProductID);
                    string root = p.id.ToString();
                    var files = all ? Directory.GetFiles(root, "*", SearchOption.AllDirectories) : new[] { ProductFile(p.id) };
                    foreach (var file in files)
                    {
                        // The folder is the path below the profile folder, e.g. "Pos1", or "" for
                        // product.xml itself.
                        string folder = Path.GetDirectoryName(file).Substring(root.Length).Trim('/', '\\');
                        var res = PlatformSocketHandler.UploadBlobConfig(PlatformSocketClient.Instance, p.materialID, Path.GetFileName(file), folder, File.ReadAllBytes(file));
                        if (!res.IsSuccess)
                        {
                            throw new IOException("上传失败：" + file + "，" + res.Message);
                        }
                    }
                    AppLog.Info("料型" + p.id + "参数已上传，文件数：" + files.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("保存配置失败：" + ex);
                AppUtil.ShowErrorBox("保存配置失败：" + ex.Message);
                return false;
            }
        }

        public static void ByteToFile(string path, byte[] bytes)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, bytes);
        }
    }
}
