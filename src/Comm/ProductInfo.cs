/*
 * Data model of a product profile stored as XML: its identity, how NG images are saved, a list of
 * stations and a list of defect classes. Stations are reached with 1-based numbers through GetPos.
 * Inside a station, the per-channel lists are 0-based and hold regions, chip regions, template
 * positions and matching parameters. Region defect checks name channels from 1. Defect classes are
 * found by id, or by the name "OK" for the OK class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Brivono.Algorithm.Comm
{
    /// <summary>
    /// NG小图的文件夹模式
    /// </summary>
    public enum SaveNGType
    {
        按缺陷类别,
        按日期,
        不分文件夹,
    }

    /// <summary>
    /// NG小图的文件名格式
    /// </summary>
    public enum SaveNGMode
    {
        序号,
        序号_坐标,
        时间_序号,
    }

    /// <summary>
    /// Order matches the parameter tabs of step 5: 0 普通瑕疵, 1 特殊瑕疵.
    /// </summary>
    public enum InspectType
    {
        Normal,
        Special,
    }

    /// <summary>
    /// 料型档案，保存在 &lt;id&gt;/product.xml
    /// </summary>
    public class ProductInfo
    {
        public int id;
        public string model = "";
        public string name = "";
        public string materialID = "";
        /// <summary>
        /// XmlSerializer writes enum fields by member name, so renaming a member of SaveNGType or
        /// SaveNGMode changes the text stored in product.xml.
        /// </summary>
        public SaveNGType SaveType;
        public SaveNGMode SaveMode;
        /// <summary>
        /// 工位列表，GetPos(1) 为第一个工位
        /// </summary>
        public List<PositionInfo> Positions = new List<PositionInfo>();
        /// <summary>
        /// 缺陷类别（NG优先级与AI等级）
        /// </summary>
        public List<DefectInfo> Defects = new List<DefectInfo>();

        /// <summary>
        /// Stations are numbered from 1, so GetPos(1) is Positions[0].
        /// </summary>
        public PositionInfo GetPos(int pos)
        {
            // GetPos(0), or a number above Positions.Count, throws ArgumentOutOfRangeException;
            // GetPos(3) reads Positions[2].
            return Positions[pos - 1];
        }

        /// <summary>
        /// The OK class is the defect class named "OK"; 0 when the profile has none.
        /// </summary>
        public int OKClassID()
        {
            // The name must match "OK" exactly, case included; if several classes carry that name,
            // the first one in the list wins.
            var ok = Defects.FirstOrDefault(d => d.DefectName == "OK");
            // A real OK class whose id is 0 gives the same result as having no OK class.
            return ok == null ? 0 : ok.id;
        }

        public DefectInfo GetDefectByID(int id)
        {
            // Returns null for an unknown id and the first match when ids repeat.
            return Defects.FirstOrDefault(d => d.id == id);
        }
    }

    /// <summary>
    /// 缺陷类别
    /// </summary>
    public class DefectInfo
    {
        public int id { get; set; }
        public string DefectName { get; set; } = "";
        /// <summary>
        /// NG优先级，数值越小越优先
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// AI缺陷等级
        /// </summary>
        public int AiLevel { get; set; }
    }

    /// <summary>
    /// 工位参数；按通道的列表以通道序号（从0开始）为下标
    /// </summary>
    public class PositionInfo
    {
        public int ChannelCount = 1;
        public bool MergeChannel;
        public int ChipCount;
        /// <summary>
        /// 粗定位模板的缩放倍率
        /// </summary>
        public double ResizeRate = 1;
        public int CropWidth = 200;
        public int CropHeight = 200;
        /// <summary>
        /// Indexed as MulRegions[channel][region], with the channel counted from 0; MulChipRegions
        /// uses the same layout.
        /// </summary>
        public List<List<RegionInfo>> MulRegions = new List<List<RegionInfo>>();
        public List<List<ChipRegionInfo>> MulChipRegions = new List<List<ChipRegionInfo>>();
        /// <summary>
        /// 区域制作图（smallregion_x.bmp）上的基准位置
        /// </summary>
        public List<double> RegionModelRows = new List<double>();
        /// <summary>
        /// Read together with RegionModelRows at the same channel index, so one row, column and
        /// angle together make one reference pose.
        /// </summary>
        public List<double> RegionModelCols = new List<double>();
        public List<double> RegionModelAngles = new List<double>();
        /// <summary>
        /// 模板图（small_x.bmp）上的模板位置
        /// </summary>
        public List<double> ModelRows = new List<double>();
        public List<double> ModelCols = new List<double>();
        public List<double> ModelAngles = new List<double>();
        /// <summary>
        /// FineMatchs and ChipMatchs are lists, while RoughMatch is one parameter set for the whole
        /// station.
        /// </summary>
        public List<MatchInfo> FineMatchs = new List<MatchInfo>();
        public MatchInfo RoughMatch = new MatchInfo();
        public List<MatchInfo> ChipMatchs = new List<MatchInfo>();
    }

    /// <summary>
    /// 模板匹配参数；角度单位为度，minScore 为百分数
    /// </summary>
    public class MatchInfo
    {
        public double contrast = 10;
        public double angleStart = -10;
        public double angleEnd = 20;
        public double minScore = 60;
        public double overLap = 0.5;
        public int numLevels = 0;
        public double greediness = 0.9;
        /// <summary>
        /// 匹配所用颜色空间：0原图 1灰度 2R 3G 4B 5H 6S 7V
        /// </summary>
        public int imgspace;
    }

    /// <summary>
    /// 芯片区域
    /// </summary>
    public class ChipRegionInfo
    {
        public int id;
        public bool enabled = true;
        public double ModelRow;
        public double ModelCol;
        public double ModelAngle;
    }

    /// <summary>
    /// 检测区域参数，在第5步的属性表内编辑
    /// </summary>
    public class RegionInfo
    {
        /// <summary>
        /// PropertyGrid groups properties by Category and labels them by DisplayName;
        /// ReadOnly(true) blocks editing in the grid only, so code can still set id.
        /// </summary>
        [Category("基本"), DisplayName("区域ID"), ReadOnly(true)]
        public int id { get; set; }
        [Category("基本"), DisplayName("区域名称")]
        public string DefectName { get; set; } = "";
        [Category("基本"), DisplayName("启用")]
        public bool enabled { get; set; } = true;
        [Category("基本"), DisplayName("行偏移")]
        public double OffsetRow { get; set; }
        [Category("基本"), DisplayName("列偏移")]
        public double OffsetCol { get; set; }
        [Category("基本"), DisplayName("角度偏移")]
        public double OffsetAngle { get; set; }
        /// <summary>
        /// Defaults to Normal, the first tab.
        /// </summary>
        [Category("基本"), DisplayName("检测类型")]
        public InspectType InsType { get; set; }
        /// <summary>
        /// ExpandableObjectConverter on DefectCheckInfo lets the grid expand this entry into its
        /// three settings.
        /// </summary>
        [Category("缺陷"), DisplayName("黑点检测")]
        public DefectCheckInfo HeiDianDefect { get; set; } = new DefectCheckInfo();
        [Category("缺陷"), DisplayName("黑线检测")]
        public DefectCheckInfo HeiXianDefect { get; set; } = new DefectCheckInfo();
    }

    /// <summary>
    /// 单项缺陷检测参数；通道号从1开始
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DefectCheckInfo
    {
        [DisplayName("启用")]
        public bool enabled { get; set; } = true;
        [DisplayName("图像通道")]
        public int imgchannel { get; set; } = 1;
        [DisplayName("模板通道")]
        public int modelChannel { get; set; } = 1;

        public override string ToString()
        {
            // The grid shows this text on the collapsed row, so only the enabled state is visible
            // until the entry is expanded.
            return enabled ? "启用" : "关闭";
        }
    }
}
