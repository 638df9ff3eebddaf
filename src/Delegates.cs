using Brivono.Algorithm.Comm;
using HalconDotNet;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 魔法鼠标点击（isUp为true时表示右键取消，坐标无意义）
    /// </summary>
    public delegate void MagicMouseDown(int row, int col, bool isUp);

    /// <summary>
    /// 橡皮擦按下
    /// </summary>
    public delegate void ReduceMouseDown(int row, int col);

    /// <summary>
    /// 画笔结束（右键弹起）
    /// </summary>
    public delegate void PaintMouseUp();

    /// <summary>
    /// 结果图上左键单击，以当前料型重新检测
    /// </summary>
    public delegate void ProcMouseUp(ProductInfo product);

    /// <summary>
    /// 画笔拖动时的一笔区域；在本命名空间内优先于System.Windows.Forms.PaintEventHandler
    /// </summary>
    public delegate void PaintEventHandler(HRegion roi);

    /// <summary>
    /// 屏蔽区域编辑时左键按下
    /// </summary>
    public delegate void SubMouseDown(int row, int col);

    /// <summary>
    /// 拖动ROI结束，传出ROI区域
    /// </summary>
    public delegate void DrawManualUp(HRegion roi);

    /// <summary>
    /// 区域平移确认（右键），传出移动后的区域
    /// </summary>
    public delegate void TranslateEventHandler(HRegion roi);

    /// <summary>
    /// 图像显示方式：填充、原比例
    /// </summary>
    public enum ShowImageType { Fill, OriginSizeRate }

    /// <summary>
    /// 激光点坐标显示方式：Label、像素、激光(物理)坐标
    /// </summary>
    public enum ShowMarkType { Label, Pixel, Real }

    /// <summary>
    /// 区域显示方式：缺陷区域、变换后的检测区域
    /// </summary>
    public enum ShowRegionType { DefectRegion, TransRegion }
}
