/*
 * Shows one HALCON image inside a WinForms control, with panning, wheel zoom, overlays and several
 * click modes for marking. The visible part is kept in _renderRect as fractions of the image width
 * and height. Each mouse handler maps the cursor through it to image pixels, and SetHImage turns
 * it into the window part before drawing the image and every overlay. SetShowImageType sets the
 * base rectangle for fill or aspect-preserving display, and the wheel scales that rectangle by
 * _scale_level. A press sets shared flags that decide what later moves and the release do, and
 * owners hear of clicks through MagicDown, ReduceDown and PaintUp.
 */
using HalconDotNet;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.PCB;
using Brivono.Algorithm.SolidWelding.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Brivono.Algorithm.Chip
{
    /// <summary>
    /// 用于图像显示的控件类
    /// 实现了图像显示控件，鼠标图像操作以及绘制图像等
    /// </summary>
    [ToolboxItem(true)]
    public class FormMarkRender : UserControl, IDisposable
    {
        /// <summary>
        /// Releases the HALCON objects the control holds and sets their fields to null, so later
        /// code sees null instead of a released handle. Each field is checked for null first, so a
        /// second call does nothing. Dispose(bool) is separate and does not call this method.
        /// </summary>
        public void DisposeObj()
        {
            if (paint != null)
            {
                paint.Dispose();
                paint = null;
            }
            if (_hImage != null)
            {
                _hImage.Dispose();
                _hImage = null;
            }

            if (_oImage != null)
            {
                _oImage.Dispose();
                _oImage = null;
            }

            if (_sImage != null)
            {
                _sImage.Dispose();
                _sImage = null;
            }

            // Graphics items are disposed and their slots set to null, but the list keeps its
            // length. AddShowObject and SetHImage both pass over null entries.
            if (_lstGraphics != null && _lstGraphics.Count > 0)
            {
                for (int i = 0; i < _lstGraphics.Count; i++)
                {
                    if (_lstGraphics[i] != null)
                    {
                        if (_lstGraphics[i].Object != null)
                        {
                            _lstGraphics[i].Object.Dispose();
                            _lstGraphics[i].Object = null;
                        }

                        _lstGraphics[i] = null;
                    }
                }
            }

            // 框文字区域模型
            if (rectRegion != null)
            {
                rectRegion.Dispose();
                rectRegion = null;
            }

            if (smallsByRow != null && smallsByRow.Count > 0)
            {
                // Keys are read as 1 through Count, the same layout the left-click search in
                // _hWin_HMouseUp walks. A dictionary keyed any other way makes the indexer throw
                // here.
                for (int i = 1; i < SmallsByRow.Count + 1; i++)
                {
                    if (SmallsByRow[i] != null)
                    {
                        SmallsByRow[i].Dispose();
                        SmallsByRow[i] = null;
                    }
                }

                SmallsByRow.Clear();
                SmallsByRow = null;
            }

            if (tempRegion != null)
            {
                tempRegion.Dispose();
                tempRegion = null;
            }
        }
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormMarkRender()
        {
            // Builds the HALCON window control in code after InitializeComponent, parents it to
            // this control and wires its mouse and key events. OnResize later sets its size.
            // Drawing starts in outline mode, with HALCON cycling through 12 colors for successive
            // objects.
            isKeyCtrl = false;
            isShiftKey = false;
            InitializeComponent();
            _hWin = new HWindowControl();
            _hWin.Parent = this;
            _hWin.HMouseDown += new HalconDotNet.HMouseEventHandler(_hWin_HMouseDown);
            _hWin.HMouseWheel += new HMouseEventHandler(HWindowControl_HMouseWheel);
            _hWin.HMouseMove += new HalconDotNet.HMouseEventHandler(_hWin_HMouseMove);
            _hWin.HMouseUp += new HMouseEventHandler(_hWin_HMouseUp);
            _hWin.MouseLeave += new EventHandler(_hWin_MouseLeave);
            _hWin.HalconWindow.SetDraw("margin");
            _hWin.HalconWindow.SetColored(12);
            _hWin.KeyDown += new KeyEventHandler(_hWin_KeyDown);
            _hWin.KeyUp += new KeyEventHandler(_hWin_KeyUp);

             isCamCfg = false;
             isMagic = false;
             magicSize = 0;

            // The boxed-text region starts empty rather than null. SetHImage's Area check
            // therefore finds nothing to draw until a left click in IsCamCfg mode fills it.
            rectRegion = new HalconDotNet.HRegion();
            rectRegion.GenEmptyRegion();
            grayValue = 0;
            // Both rectangles start as the unit rectangle, the whole image, and _scale_index is
            // still 0. SetShowImageType replaces all three once an initialized image exists.
            _renderRect = new RectangleF(0, 0, 1, 1);
            _renderBaseRect = new RectangleF(0, 0, 1, 1);

            CanMove = true;
            CanWheel = true;
            ShowImageType = ShowImageType.OriginSizeRate;
            NeedRestore = false;

            // ShowImageType is the mode in use. _defaultShowImageType is the mode SetHImage
            // applies to the first image after IsFirst is set, and SetShowImageType stores a
            // requested mode there while no image is loaded.
            _defaultShowImageType = ShowImageType.OriginSizeRate;

            _ROIGraySize = 20;
            _defaultShowMarkType = ShowMarkType.Label;

            IsReducing = false;

            regionTransID = 0;
            regionChannelID = 0;
            regionDefectID = 0;

            CanPaint = false;
            RoughRegion.Clear();
            // Built from the current product id. With no current product, the null-conditional
            // gives null and the path becomes just "/".
            modelPath = CurrProduct?.id.ToString()+"/";
        }


        #endregion

        #region 成员变量

        /// <summary>
        /// 1:视野内，0：视野外
        /// </summary>
        public int CurPos { get; set; } = 1;

        /// <summary>
        /// 图片画笔Region
        /// </summary>
        private HRegion paint;

        /// <summary>
        /// 是否是画笔状态
        /// </summary>
        private bool _IsPaint { get; set; } = false;

        /// <summary>
        /// 是否可以移动图像
        /// </summary>
        public bool CanMove { get; set; }

        /// <summary>
        /// 是否可以通过滚轮进行缩放
        /// </summary>
        public bool CanWheel { get; set; }

        /// <summary>
        /// 是否可以画笔绘制
        /// </summary>
        public bool CanPaint { get; set; }

        /// <summary>
        /// 是否是需要恢复的图像
        /// </summary>
        public bool NeedRestore { get; set; }

        /// <summary>
        /// 是否正在使用橡皮擦
        /// </summary>
        public bool IsReducing { get; set; }

        /// <summary>
        /// 橡皮擦半径
        /// </summary>
        public double ReduceRadius { get; set; } = 2;

        /// <summary>
        /// 画笔半径
        /// </summary>
        public double PaintRadius { get; set; } = 2;

        /// <summary>
        /// 橡皮擦/画笔是否为矩形
        /// </summary>
        public bool IsRect { get; set; } = false;

        /// <summary>
        /// 当前图像显示方式
        /// </summary>
        public ShowImageType ShowImageType { get; set; }

        /// <summary>
        /// 当前显示的图像通道
        /// </summary>
        public int imgChannel { get; set; } = 1;

        /// <summary>
        /// RoughRegion所存的边界ROI:所添加的粗检缺陷区域是必须能在此范围内必须
        /// </summary>
        private List<HRegion> RoughRegion = new List<HRegion>();

        /// <summary>
        /// 图像的显示比例列表
        /// </summary>
        private const int DEFAULT_SCALE_INDEX = 7;
        /// <summary>
        /// The wheel handler clamps _scale_index to 0 through SCALE_MAX_COUNT − 1, that is 0 to 17.
        /// </summary>
        private const int SCALE_MAX_COUNT = 18;

        /// <summary>
        /// View-rectangle multipliers per zoom step, indexed by _scale_index. Larger values make
        /// the view cover more of the image, so the image appears smaller. SCALE_MAX_COUNT must
        /// equal the length of this array.
        /// </summary>
        private float[] _scale_level = new float[] {
            0.0625f,0.125f,0.172f,0.25f,0.333f,0.5f,0.667f,1.0f,1.5f,2.0f,3.0f,4.0f,6.0f,8.0f,10.0f,12.0f,14.0f,16.0f
        };

        /// <summary>
        /// 当前显示比例列表的索引(缩小、原比例、放大)
        /// </summary>
        private int _scale_index;

        /// <summary>
        /// This is the window that everything is drawn into, and HWin exposes the same instance.
        /// The handlers attached in the constructor stay on the instance created there, even if the
        /// setter replaces it.
        /// </summary>
        private HWindowControl _hWin;
        public HWindowControl HWin
        {
            set { _hWin = value; }
            get { return _hWin; }
        }
        /// <summary>
        /// _hImage is the image on display and refers to the caller's object. _oImage and _sImage
        /// are clones kept only when SetHImage is asked for them, and DisposeObj releases all
        /// three.
        /// </summary>
        protected HImage _hImage;
        private HImage _oImage;
        private HImage _sImage;
        /// <summary>
        /// Extra overlays that SetHImage draws in list order, after the image and the boxed-text
        /// square.
        /// </summary>
        private List<ObjectItem> _lstGraphics;
        /// <summary>
        /// 当前窗体能显示的区域
        /// </summary>
        private RectangleF _renderRect;
        /// <summary>
        /// _renderRect holds the visible part as fractions of image width (X, Width) and height (Y,
        /// Height). Values outside 0..1 mean the view reaches past the image edge. _renderBaseRect
        /// is the rectangle at zoom level 1.0 for the current display mode, and the wheel scales it
        /// by _scale_level.
        /// </summary>
        private RectangleF _renderBaseRect;

        /// <summary>
        /// 判断当前鼠标是否正在按下
        /// </summary>
        private bool _isMove;

        /// <summary>
        /// 记录鼠标起始移动位置
        /// </summary>
        private PointF _oldPoint;

        /// <summary>
        /// 记录鼠标起始移动时Control的位置
        /// </summary>
        private RectangleF _oldRect;

        /// <summary>
        /// 重载UpdateImage设置图像后，是否要自适应图像并设置图像显示的区域
        /// </summary>
        private bool _isFirst;

        /// <summary>
        /// 设置图像后，是否要自适应图像并设置图像显示的区域;
        /// </summary>
        private ShowImageType _defaultShowImageType;

        /// <summary>
        /// 默认的图像展示状态
        /// </summary>
        private ShowMarkType _defaultShowMarkType;


        /// <summary>
        /// 判断当前是否正在鼠标移入
        /// </summary>
        private bool _mouseInter;

        /// <summary>
        /// 保存鼠标画框的Region
        /// </summary>
        private HRegion rectRegion;

        /// <summary>
        /// 是否选择的是框文字选项
        /// </summary>
        private bool isCamCfg;

        /// <summary>
        /// 是否激活了魔法鼠标选框
        /// </summary>
        private bool isMagic;

        /// <summary>
        /// 是否激活了缺陷选择方式
        /// </summary>
        private bool isSelectSmall;


        /// <summary>
        /// 选择框文字的最小尺度（120*120是板框的大小，若框选的区域小于此值则为默认大小）
        /// </summary>
        private int magicSize;

        /// <summary>
        /// 框选部分的灰度均值
        /// </summary>
        private double grayValue;

        /// <summary>
        /// 灰度均值计算部分的ROI尺度
        /// </summary>
        private double _ROIGraySize;

        /// <summary>
        /// 分类弹出界面的界面ID
        /// </summary>
        private int regionTransID;

        /// <summary>
        /// 分类弹出界面的通道ID
        /// </summary>
        private int regionChannelID;

        /// <summary>
        /// 分类弹出界面的Defect ID
        /// </summary>
        private int regionDefectID;

        /// <summary>
        /// 保存鼠标画框的Region
        /// </summary>
        public HRegion RectRegion
        {
            get { return rectRegion; }
            set { rectRegion = value; }
        }

        /// <summary>
        /// 是否选择的是框文字选项
        /// </summary>
        public bool IsCamCfg
        {
            get { return isCamCfg; }
            set { isCamCfg = value; }
        }

        /// <summary>
        /// 框选部分的灰度均值
        /// </summary>
        public double GrayValue
        {
            get { return grayValue; }
            set { grayValue = value; }
        }

        /// <summary>
        /// 激光点列表
        /// </summary>
        public List<LaserPoint> LaserPoints { get; set; } = new List<LaserPoint>();

        /// <summary>
        /// 文字列表
        /// </summary>
        public List<TextItem> TextList { get; set; }

        /// <summary>
        /// Half the side length, in image pixels, of the square that a left click in IsCamCfg mode
        /// creates around the clicked point.
        /// </summary>
        public double ROIGraySize
        {
            get { return _ROIGraySize; }
            set { _ROIGraySize = value; }
        }

        /// <summary>
        /// Setting this replaces the list outright. Nothing is redrawn until the next SetHImage.
        /// </summary>
        public List<ObjectItem> LstGraphics { get => _lstGraphics; set => _lstGraphics = value; }


        /// <summary>
        /// 是否选择魔法鼠标
        /// </summary>
        public bool IsMagic { get => isMagic; set => isMagic = value; }

        /// <summary>
        /// 魔法鼠标默认大小
        /// </summary>
        public int MagicSize { get => magicSize; set => magicSize = value; }

        /// <summary>
        /// 是否选择标记方式
        /// </summary>
        public bool IsSelectSmall { get => isSelectSmall; set => isSelectSmall = value; }


        /// <summary>
        /// 图像列表的缺陷信息与区域部分
        /// </summary>
        private Dictionary<int, SmallInfoMap> smallsByRow;


        /// <summary>
        /// 当前鼠标点击时的灰度或者二值区域(options:判断是pixel或者label的类别区域用)
        /// </summary>
        protected HRegion tempRegion = null;

        /// <summary>
        ///  当前鼠标点击时的边界区域(options:判断是否有edge)
        /// </summary>
        private HXLDCont tempXLD;

        /// <summary>
        /// 画笔模式下的画笔区域
        /// </summary>
        private HRegion paintRegion;

        /// <summary>
        /// 是否按下CTRL键
        /// </summary>
        private bool isKeyCtrl;


        /// <summary>
        /// 是否按下Shift键
        /// </summary>
        private bool isShiftKey;

        /// <summary>
        /// 弹出框中的相关案例信息
        /// </summary>
        private FFeatures features;

        /// <summary>
        /// 模板轮廓
        /// </summary>
        private List<HXLDCont> ModelContours;

        /// <summary>
        /// 模板路径
        /// </summary>
        private string modelPath;

        /// <summary>
        /// 当前窗口选项状态是否显示已有标记
        /// </summary>
        private bool showResult;

        /// <summary>
        /// 是否正在拖动ROI
        /// </summary>
        protected bool isDraw;

        /// <summary>
        /// 可拖动的ROI
        /// </summary>
        private Brivono.Algorithm.SolidWelding.UI.ROI drawROI;

        /// <summary>
        /// 鼠标左键是否按下
        /// </summary>
        private bool mousePressed;


        /// <summary>
        /// Rows of SmallInfo tiles that a left click in IsSelectSmall mode searches. Keys are read
        /// as 1 through Count.
        /// </summary>
        public Dictionary<int, SmallInfoMap> SmallsByRow { get => smallsByRow; set => smallsByRow = value; }

        /// <summary>
        /// 模板灰度显示方式
        /// </summary>
        public ShowMarkType DefaultShowMarkType { get => _defaultShowMarkType; set => _defaultShowMarkType = value; }

        /// <summary>
        /// 当前窗口选项状态是否显示已有标记
        /// </summary>
        public bool ShowResult { get => showResult; set => showResult = value; }

        /// <summary>
        /// Setting this to true makes the next SetHImage with an initialized image refit the view
        /// in the default display mode, instead of keeping the current pan and zoom.
        /// </summary>
        public bool IsFirst { get => _isFirst; set => _isFirst = value; }

        /// <summary>
        /// 内外圈零件下标记的小图
        /// </summary>
        public List<SmallInfo> MarkSmall { get; set; }

        /// <summary>
        /// 当前产品
        /// </summary>
        public ProductInfo CurrProduct
        {
            // Looked up from the global configuration on every access. Each use inside the click
            // loop queries it again and sees a product change at once.
            get { return AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID); }
        }

        #endregion

        /// <summary>
        /// Releasing any key, not only Ctrl or Shift, clears both flags and turns panning back on.
        /// </summary>
        private void _hWin_KeyUp(object sender, KeyEventArgs e)
        {
            isKeyCtrl = false;
            isShiftKey = false;
            CanMove = true;
        }

        /// <summary>
        /// In IsSelectSmall mode, Ctrl makes a click on a tile open its detail dialog. Shift blocks
        /// drag handling in _hWin_HMouseMove, and during painting it makes DispObj draw the brush
        /// region on top.
        /// </summary>
        private void _hWin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                isKeyCtrl = true;
            }
            else if (e.KeyCode == Keys.ShiftKey)
            {
                CanMove = false;
                isShiftKey = true;
            }
        }

        /// <summary>
        /// 鼠标离开控件时禁止移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _hWin_MouseLeave(object sender, EventArgs e)
        {
            // Only the pan flag is cleared here. mousePressed stays set until a mouse-up arrives.
            _isMove = false;
        }

        /// <summary>
        /// MagicDown gets a row, a column and a cancel flag. A left release in IsMagic mode sends
        /// the clicked pixel with false, and a right press sends row 1, column 1 with true.
        /// ReduceDown gets the pixel of a left press while erasing, and PaintUp fires on the right
        /// release that ends painting.
        /// </summary>
        public event MagicMouseDown MagicDown;
        public event ReduceMouseDown ReduceDown;
        public event PaintMouseUp PaintUp;
        public event ProcMouseUp ProcUp;
        public Brivono.Algorithm.SolidWelding.UI.ROI DrawROI { get => drawROI; set => drawROI = value; }
     
        /// <summary>
        /// 绘制窗口鼠标抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _hWin_HMouseUp(object sender, HMouseEventArgs e)
        {
            // With no image there is no mapping and no change of state.
            if (_hImage == null) return;
            if (_isMove)
            {
                _isMove = false;
            }

            // Clearing the press flag ends drag handling in _hWin_HMouseMove. isDraw is not reset
            // here; the next left press recomputes it.
            mousePressed = false;

            if (e.Button == System.Windows.Forms.MouseButtons.Left) //左键
            {
                // The click modes are checked in the order IsCamCfg, IsMagic, IsSelectSmall, and
                // only the first one that is set acts.
                if (isCamCfg || IsMagic || isSelectSmall)  //框文字功能
                {
                    // The cursor's fraction of the window is mapped through _renderRect to a
                    // fraction of the image, then to pixels. Example: a window of 800×600, the
                    // cursor at (400, 300) and _renderRect (0.25, 0.25, 0.5, 0.5) give 0.25 +
                    // 0.5·0.5 = 0.5 on both axes. On a 2000×1000 image that is CurX 1000, CurY
                    // 500.
                    int imgCtrlRealWidth = _hWin.WindowSize.Width;
                    int imgCtrlRealHeight = _hWin.WindowSize.Height;
                    Point p = Control.MousePosition;
                    Point mse = _hWin.PointToClient(p);
                    double mseLocationY = mse.Y;
                    double mseLocationX = mse.X;
                    double rateX = mseLocationX / imgCtrlRealWidth;
                    double rateY = mseLocationY / imgCtrlRealHeight;

                    rateX = _renderRect.X + _renderRect.Width * rateX;  //rate*_renderRect.Width
                    rateY = _renderRect.Y + _renderRect.Height * rateY;//rate*_renderRect.Y

                    // A release outside the image returns here. This also skips the _IsPaint reset
                    // at the end of the left-button branch.
                    if (rateX < 0 || rateX > 1 || rateY < 0 || rateY > 1)  //超限
                    {
                        Console.Write("超限");
                        return;
                    }

                    _hImage.GetImageSize(out int w, out int h);

                    int CurY = (int)(rateY * h);
                    int CurX = (int)(rateX * w);

                    if (isCamCfg)      //框文字功能
                    {
                        // Replaces the boxed-text region with an axis-aligned square of half side
                        // _ROIGraySize around the click; the default of 20 gives roughly 40 pixels
                        // per side. The square is not drawn until the next SetHImage, which
                        // outlines it in yellow.
                        rectRegion.GenRectangle2(CurY, CurX, 0, _ROIGraySize, _ROIGraySize);
                    }
                    else if (IsMagic)  //手动模板功能
                    {
                        if (MagicDown != null)
                        {
                            // The owner handles the click. The false flag marks it as a selection
                            // rather than the cancel sent by a right press.
                            MagicDown(CurY, CurX, false);
                        }
                    }


                    else if (isSelectSmall)  //区域选框功能
                    {
                        if ((smallsByRow != null && smallsByRow.Count > 0))
                        {
                            bool isEnough = false;  					//判定鼠标选中区域是否符合上一逻辑跳出循环
                            // Row keys are walked from 1 to Count. isEnough stops the outer loop
                            // once a tile under the cursor has been handled.
                            for (int j = 1; j <= smallsByRow.Count; j++)
                            {
                                if (isEnough)
                                {
                                    break;
                                }

                                List<SmallInfo> smallInfos = smallsByRow[j].SmallInfos;

                                for (int i = 0; i < smallInfos.Count; i++)
                                {
                                    // distanceR starts nonzero, so an entry whose Rect is null
                                    // never counts as a hit.
                                    double distanceR = 1000;   //记录当前鼠标click位置到最近的某个模板区域距离
                                    double distanceC = 0;
                                    bool isEdge = false;
                                    if (isKeyCtrl)
                                    {
                                        // While Ctrl is held, the rough-region list is cleared
                                        // again for every entry examined.
                                        RoughRegion.Clear();
                                    }

                                    if (smallInfos[i].Rect != null) //整个模板图区域 --- 方便查看和对比
                                    {
                                        // DistancePr returns the minimum and maximum distance from
                                        // the point to the region. A minimum of 0 means the click
                                        // lies inside the tile.
                                        smallInfos[i].Rect.DistancePr(CurY, CurX, out distanceR, out distanceC);
                                        if (distanceR == 0) //鼠标正选中某个模板区域
                                        {
                                            // Redraws the view to remove the previous highlight,
                                            // then outlines the hit tile without clearing, so the
                                            // outline sits on top of the overlays.
                                            SetHImage(_hImage);
                                            SetColor("orange red");
                                            DispObj(smallInfos[i].Rect, false);
                                            //手动过滤
                                            if (smallInfos[i].defectID != CurrProduct.OKClassID())
                                            {
                                                // OK-class tiles get only the outline. For other
                                                // tiles the text starts at the centre row minus half
                                                // the crop height plus 10, and at the centre column
                                                // minus half the crop width. Example: centre (500,
                                                // 800) with CropHeight 200 and CropWidth 100 gives
                                                // row 410, column 750.
                                                _hWin.HalconWindow.SetTposition((int)smallInfos[i].Row - CurrProduct.GetPos(CurPos).CropHeight / 2 + 10, (int)smallInfos[i].Column - CurrProduct.GetPos(CurPos).CropWidth / 2);
                                                // The tile's own defectID names the level class. The
                                                // text then describes the first flaw recorded for
                                                // the channel now shown, and nothing is written when
                                                // no flaw matches that channel.
                                                var ParentClass = CurrProduct.GetDefectByID(smallInfos[i].defectID);
                                                if (ParentClass != null)
                                                {
                                                    if (smallInfos[i].Flaws.Count > 0)
                                                    {
                                                        foreach (var item in smallInfos[i].Flaws)
                                                        {
                                                            if (item.imgChannel == imgChannel)
                                                            {
                                                                var CurClass = CurrProduct.GetDefectByID(item.defectID);
                                                                string refClass = CurClass == null ? "未知" : CurClass.DefectName;
                                                                //鼠标选择标定的区域类型
                                                                _hWin.HalconWindow.WriteString("Level类别:" + ParentClass.DefectName + "|Current类别:" + refClass + ",通道" + item.imgChannel + ",区域:" + item.regionID + ",缺陷:" + item.defectIndex + "," + item.desc);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // An unknown level class falls back to the tile's
                                                    // raw defect data.
                                                    _hWin.HalconWindow.WriteString("未知," + smallInfos[i].defectData);
                                                }



                                                // Ctrl plus a click opens a modal dialog for this
                                                // tile and then clears the Ctrl flag. The next click
                                                // does not reopen the dialog unless Ctrl is pressed
                                                // again.
                                                if (isKeyCtrl && !isEdge)//用缺陷分类界面双击当前标定的边缘区域
                                                {
                                                    var fSingleImage = new FSingleImage();
                                                    fSingleImage.RefreshData(smallInfos[i]);
                                                    fSingleImage.ShowDialog();
                                                    fSingleImage.Dispose();
                                                    isKeyCtrl = false;
                                                }
                                            }
                                            // A hit ends the whole search, so when tiles overlap
                                            // only the first one in row and index order is
                                            // handled.
                                            isEnough = true;
                                            break;
                                        }
                                    }

                                    if (isShiftKey)
                                    {
                                        FolderBrowserDialog folder = new FolderBrowserDialog();
                                        folder.ShowDialog();
                                        isShiftKey = false;       //保存后归零
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }

                // Painting stops on a left release only after the click-mode work above.
                if (_IsPaint) _IsPaint = false;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {

                // A right release ends erasing and turns panning back on.
                if (IsReducing)//橡皮擦弹起
                {
                    IsReducing = false;
                    this.CanMove = true;
                }

                if (_IsPaint) _IsPaint = false;

                // CanPaint is cleared before PaintUp is raised, so painting lasts until the next
                // right release and the owner's handler already sees painting switched off.
                if (CanPaint)
                {
                    CanPaint = false;
                    //画笔方法

                    if (PaintUp != null)
                    {
                        PaintUp();
                    }
                }
            }
        }

        /// <summary>
        /// Tracks the cursor in image pixels and takes one of three branches. With the button held
        /// and Shift up, it drags a ROI handle or pans, then redraws. Otherwise, while erasing, it
        /// previews the eraser; otherwise, while painting, it previews the brush. Each branch
        /// redraws the whole view through SetHImage.
        /// </summary>
        private void _hWin_HMouseMove(object sender, HMouseEventArgs e)
        {
            if (_hImage == null) return;
            // The hand cursor marks IsMagic mode.
            if (IsMagic) _hWin.Cursor = System.Windows.Forms.Cursors.Hand;
            else _hWin.Cursor = System.Windows.Forms.Cursors.Default;

            int imgCtrlRealWidth = _hWin.WindowSize.Width;
            int imgCtrlRealHeight = _hWin.WindowSize.Height;
            Point p = Control.MousePosition;
            Point mse = _hWin.PointToClient(p);
            double mseLocationY = mse.Y;
            double mseLocationX = mse.X;
            double rateX = mseLocationX / imgCtrlRealWidth;
            double rateY = mseLocationY / imgCtrlRealHeight;

            rateX = _renderRect.X + _renderRect.Width * rateX;  //rate*_renderRect.Width
            rateY = _renderRect.Y + _renderRect.Height * rateY;//rate*_renderRect.Y

            // Outside the image nothing is updated, so the brush and eraser previews stop
            // following the cursor at the image edge.
            if (rateX < 0 || rateX > 1 || rateY < 0 || rateY > 1) //超出图像大小范围，不用传
            {
                return;
            }

            _hImage.GetImageSize(out int w, out int h);
            int CurY = (int)(rateY * h);
            int CurX = (int)(rateX * w);

            // This branch wins whenever the button is down and Shift is up. The eraser preview
            // below therefore shows only while the button is up or Shift is held.
            if (_hImage != null && mousePressed && !isShiftKey)
            {
                try
                {
                    // The press set isDraw when it landed within 25 pixels of a ROI handle. The
                    // ROI then moves that handle to the cursor pixel.
                    if (this.isDraw)
                    {
                        // motion event: update ROI
                       drawROI.moveByHandle(CurX, CurY);
                    }
                   else if (CanMove && _isMove)
                    {
                        // Only a press that started a pan moves the view (not one of the eraser or
                        // brush). The pan offset is measured from the press position against the
                        // rectangle saved at press time, not step by step, so drift cannot build up.
                        // Dragging right moves the view left.
                        float offsetX = mse.X - _oldPoint.X;
                        float offsetY = mse.Y - _oldPoint.Y;
                        float ratedX = offsetX / _hWin.WindowSize.Width;
                        float ratedY = offsetY / _hWin.WindowSize.Height;
                        float movedX = ratedX * _renderRect.Width;
                        float movedY = ratedY * _renderRect.Height;

                        // Example: with a window 800 pixels wide and a _renderRect width of 0.5, a
                        // drag of 160 pixels to the right gives 0.2 · 0.5 = 0.1, so X becomes
                        // _oldRect.X − 0.1.
                        _renderRect.X = _oldRect.X - movedX;
                        _renderRect.Y = _oldRect.Y - movedY;
                    }
                    SetHImage(_hImage);

                }
                catch (HalconException halExp)
                {
                    System.Console.WriteLine(halExp);
                }
            }
            else if (_hImage != null && IsReducing)//正在使用橡皮擦
            {
                SetHImage(_hImage);
                // The eraser preview region is built and disposed on every move and exists only on
                // screen. SetColored(12) then restores multi-color drawing.
                HRegion region = new HRegion();
                region.GenEmptyRegion();
                if (IsRect)
                    region.GenRectangle2(CurY, CurX, 0, ReduceRadius, ReduceRadius);
                else
                    region.GenCircle(CurY, CurX, ReduceRadius);

                _hWin.HalconWindow.SetColor("yellow");
                _hWin.HalconWindow.DispObj(region);
                region.Dispose();
                _hWin.HalconWindow.SetColored(12);
                System.Console.WriteLine("橡皮擦位置：x:" + CurX + ",y:" + CurY);
            }
            else if (_hImage != null && CanPaint)//正在使用画笔空
            {
                System.Console.WriteLine("画笔位置：x:" + CurX + ",y:" + CurY);
                SetHImage(_hImage);
                // Unlike the eraser preview, the brush region is kept in paint after display.
                // DispObj draws it again on top while Shift is held and painting is active, and
                // DisposeObj releases it. The previous region is disposed first, so only one
                // exists at a time.
                paint?.Dispose();
                paint = new HRegion();
                paint.GenEmptyRegion();
                if (IsRect)
                    paint.GenRectangle2(CurY, CurX, 0, PaintRadius, PaintRadius);
                else
                    paint.GenCircle(CurY, CurX, PaintRadius);

                _hWin.HalconWindow.SetColor("yellow");
                _hWin.HalconWindow.DispObj(paint);
                _hWin.HalconWindow.SetColored(12);
            }

        }
        /// <summary>
        /// True while DrawRectangle1 waits for the user. A right press then skips the context menu.
        /// </summary>
        public bool IsDrawing { get; set; }
        /// <summary>
        /// Sets the ROI that SetHImage draws and that left presses test for handle dragging.
        /// Nothing is redrawn here.
        /// </summary>
        public void SetROI(Brivono.Algorithm.SolidWelding.UI.ROI roi)
        {
            drawROI = roi;
        }
        /// <summary>
        /// Returns 0 when the point lies within 25 image pixels of a handle of drawROI, otherwise
        /// −1, including when no ROI is set. A handle 12 pixels away gives 0, one 30 pixels away
        /// gives −1. minDist starts at 10000, so with a single ROI only the 25-pixel limit decides.
        /// </summary>
        private int mouseDownAction(double imgX, double imgY)
        {
            const double CONTOUR_SELECT_DIST = 25;
            double minDist = 10000, dist = 0;
            int retAction = -1;
          
           if (drawROI != null)
            {
                dist = drawROI.distToClosestHandle(imgX, imgY);
                if (dist < minDist && dist < CONTOUR_SELECT_DIST)
                {
                    minDist = dist;
                    retAction = 0; // move handle
                }
            }
            return retAction;
        }
        /// <summary>
        /// 释放事件委托
        /// </summary>
        ~FormMarkRender()
        {
            // Detaches the five mouse handlers attached in the constructor. Each removal builds a
            // new delegate, and C# matches it to the earlier subscription by target and method.
            _hWin.Refresh();
            _hWin.HMouseDown -= new HalconDotNet.HMouseEventHandler(_hWin_HMouseDown);
            _hWin.HMouseWheel -= new HMouseEventHandler(HWindowControl_HMouseWheel);
            _hWin.HMouseMove -= new HalconDotNet.HMouseEventHandler(_hWin_HMouseMove);
            _hWin.HMouseUp -= new HMouseEventHandler(_hWin_HMouseUp);
            _hWin.MouseLeave -= new EventHandler(_hWin_MouseLeave);
        }


        /// <summary>
        /// 判断鼠标左击按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _hWin_HMouseDown(object sender, HMouseEventArgs e)
        {
            // Raises this control's MouseClick with null arguments, so its subscribers hear of
            // every press in the HALCON window.
            this.OnMouseClick(null);
            int imgCtrlRealWidth = _hWin.WindowSize.Width;
            int imgCtrlRealHeight = _hWin.WindowSize.Height;
            Point p = Control.MousePosition;
            Point mse = _hWin.PointToClient(p);
            double mseLocationY = mse.Y;
            double mseLocationX = mse.X;
            double rateX = mseLocationX / imgCtrlRealWidth;
            double rateY = mseLocationY / imgCtrlRealHeight;

            rateX = _renderRect.X + _renderRect.Width * rateX;  //rate*_renderRect.Width
            rateY = _renderRect.Y + _renderRect.Height * rateY;//rate*_renderRect.Y


            // A press outside the image is only logged. Unlike the other handlers this one does
            // not return, so a left press there still computes pixels outside the image and can
            // start a pan.
            if (rateX < 0 || rateX > 1 || rateY < 0 || rateY > 1)
            {
                Console.Write("超限");
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Right) //右键
            {
                // The menu check marks are refreshed from the current display and mark types
                // before each showing. During DrawRectangle1 the menu is not shown.
                if (IsDrawing == false)
                {
                    //是否显示已有比例标记
                    //已打开的右键菜单默认是是否显示次图属性
                    if (this.ShowImageType == ShowImageType.Fill)
                    {
                        this.menFill.CheckState = System.Windows.Forms.CheckState.Checked;
                        this.menOriginSizeRate.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    }
                    else
                    {
                        this.menOriginSizeRate.CheckState = System.Windows.Forms.CheckState.Checked;
                        this.menFill.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    }
                    this.menLabel.CheckState = _defaultShowMarkType == ShowMarkType.Label ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                    this.menPixel.CheckState = _defaultShowMarkType == ShowMarkType.Pixel ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                    this.menReal.CheckState = _defaultShowMarkType == ShowMarkType.Real ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;

                    //出发右键菜单的显示
                    this.contextMenuStrip1.Show(this, mse);
                }
                 //取消狙击影响和取消颜色分类按钮
                isMagic = false;
              
                // Any right press leaves IsMagic mode and tells the owner through MagicDown, with
                // the cancel flag true and row and column 1.
                if (MagicDown != null)
                {
                    MagicDown(1,1,true);
                }
      
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // A left press needs an image, because the pixel position is computed from its
                // size.
                if (_hImage == null) return;

                _hImage.GetImageSize(out int w, out int h);

                int CurY = (int)(rateY * h);
                int CurX = (int)(rateX * w);
                mousePressed = true;
                // A left press is handled in this order. A ROI handle within reach starts a handle
                // drag and disables panning; otherwise erasing raises ReduceDown, painting sets
                // _IsPaint, and only then does the press start a pan. The CanMove value set here
                // replaces the false that Shift set in _hWin_KeyDown, but the Shift check in
                // _hWin_HMouseMove still blocks dragging.
                isDraw = mouseDownAction(CurX, CurY) == 0;
                CanMove = !isDraw;
                if (IsReducing)
                {
                    if (ReduceDown != null) ReduceDown(CurY, CurX);
                }
                else if (CanPaint)
                {
                    _IsPaint = true;
                }
                else if (CanMove)
                {
                    //当选择框文字功能时鼠标不用刷新
                    _oldPoint = _hWin.PointToClient(p);
                    // The press point and a copy of the rectangle are stored, so _hWin_HMouseMove
                    // measures the whole drag from this state.
                    _oldRect = new RectangleF(_renderRect.X, _renderRect.Y, _renderRect.Width, _renderRect.Height);
                    _isMove = true;
                }
            }
        }


        /// <summary>
        /// 图像显示控件鼠标滚轮缩小放大事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HWindowControl_HMouseWheel(object sender, HMouseEventArgs e)
        {
            // Zooms around the cursor. The scale index moves one step (wheel down goes to a larger
            // level, which shows more of the image), the view size becomes base size × level, and
            // X and Y shift so the image point under the cursor stays in place.
            if (_hImage != null && _hImage.IsInitialized() && CanWheel)
            {
                try
                {
                    int imgCtrlRealWidth = _hWin.WindowSize.Width;
                    int imgCtrlRealHeight = _hWin.WindowSize.Height;
                    Point p = Control.MousePosition;
                    Point mse = _hWin.PointToClient(p);
                    double mseLocationY = mse.Y;
                    double mseLocationX = mse.X;
                    double translationX = mseLocationX / imgCtrlRealWidth;   //平移X
                    double translationY = mseLocationY / imgCtrlRealHeight;  //平移Y

                    if (e.Delta < 0)  //缩小
                    {
                        _scale_index++;
                    }
                    else
                    {
                        _scale_index--;
                    }

                    // Past either end, the index is put back and the method returns without
                    // redrawing. Extra wheel steps at a limit therefore do nothing.
                    if (_scale_index < 0)
                    {
                        _scale_index = 0;
                        return;
                    }

                    if (_scale_index >= SCALE_MAX_COUNT)
                    {
                        _scale_index = SCALE_MAX_COUNT - 1;
                        return;
                    }
                    float oldWidth = _renderRect.Width;
                    float oldHeight = _renderRect.Height;
                    _renderRect.Width = _renderBaseRect.Width * _scale_level[_scale_index];
                    _renderRect.Height = _renderBaseRect.Height * _scale_level[_scale_index];

                    // Example: stepping in from level 1.0 to 0.667 with a base width of 1 gives an
                    // offset of 0.333. With the cursor mid-window (0.5), X grows by 0.1665. The
                    // point under the cursor, X + width·0.5, stays the same.
                    float offsetWidth = oldWidth - _renderRect.Width;
                    float offsetHeight = oldHeight - _renderRect.Height;
                    double pl = (offsetWidth * translationX);
                    double pt = (offsetHeight * translationY);

                    //坐标偏移
                    _renderRect.X += (float)pl;
                    _renderRect.Y += (float)pt;

                    SetHImage(_hImage);

                }
                catch (HalconException halExp)
                {
                    System.Console.WriteLine(halExp);
                }
            }
        }

        /// <summary>
        /// Sets the color for the next display calls. SetHImage sets its own colors for its
        /// overlays.
        /// </summary>
        public void SetColor(string sColor)
        {
            HWin.HalconWindow.SetColor(sColor);
        }
        /// <summary>
        /// Draws a contour on top of the view. With bClear, the window is cleared, only the image
        /// is redrawn at the current part (without SetHImage's overlays), and the kept region and
        /// contour are dropped. With isStay, a copy of the contour is kept in tempXLD. isFill only
        /// changes the line width, 3 instead of 1.
        /// </summary>
        public void DispXld(HXLDCont ObjXld, bool bClear = true, bool isFill = false,bool isStay =false)
        {
            try
            {
                if (bClear)
                {
                    _hWin.HalconWindow.ClearWindow();

                    if (_hImage != null)
                    {
                        _hWin.HalconWindow.DispObj(_hImage);
                    }
                    if (tempRegion != null)
                    {
                        tempRegion.Dispose();
                        tempRegion = null;
                    }
                    tempXLD?.Dispose();
                }

                if (isStay)
                {
                    tempXLD = ObjXld.CopyObj(1, -1);
                }

                if (isFill)  //填充
                {
                    _hWin.HalconWindow.SetLineWidth(3);
                }
                else //描边
                {
                    _hWin.HalconWindow.SetLineWidth(1);
                }
                _hWin.HalconWindow.DispObj(ObjXld);
            }
            catch (Exception e1)
            {
                System.Console.WriteLine(e1.ToString());
            }

        }

        /// <summary>
        /// Same pattern for regions, except that isFill switches HALCON between filled and outlined
        /// drawing and isStay keeps a clone in tempRegion. While Shift is held during painting, the
        /// brush region is drawn again in yellow on top.
        /// </summary>
        public void DispObj(HRegion ObjVal, bool bClear = true, bool isFill = false,bool isStay = false)
        {
            try
            {
                if (bClear)
                {
                    _hWin.HalconWindow.ClearWindow();

                    if (_hImage != null)
                    {
                        _hWin.HalconWindow.DispObj(_hImage);
                    }
                    if (tempRegion != null)
                    {
                        tempRegion.Dispose();
                        tempRegion = null;
                    }

                    tempXLD?.Dispose();
                }

                if (isFill)  //填充
                {
                    _hWin.HalconWindow.SetDraw("fill");
                }
                else //描边
                {
                    _hWin.HalconWindow.SetDraw("margin");
                }

                
                if (isStay)
                {
                    tempRegion = ObjVal.Clone();
                }
                _hWin.HalconWindow.DispObj(ObjVal);

                if ( isShiftKey &&  _IsPaint)
                {
                    _hWin.HalconWindow.SetColor("yellow");
                    _hWin.HalconWindow.DispObj(paint);
                }
            }
            catch (Exception e1)
            {
                System.Console.WriteLine(e1.ToString());
            }

        }

        /// <summary>
        /// Variant for any HALCON object: isStay wraps the object as a new HRegion in tempRegion,
        /// and bClear drops tempRegion but leaves tempXLD as it is.
        /// </summary>
        public void DispObj(HObject ObjVal, bool bClear = true, bool isFill = false,bool isStay =false)
        {
            try
            {
                if (bClear)
                {
                    _hWin.HalconWindow.ClearWindow();

                    if (_hImage != null)
                    {
                        _hWin.HalconWindow.DispObj(_hImage);
                    }
                    if (tempRegion != null)
                    {
                        tempRegion.Dispose();
                        tempRegion = null;
                    }
                }

                if (isFill)  //填充
                {
                    _hWin.HalconWindow.SetDraw("fill");
                }
                else //描边
                {
                    _hWin.HalconWindow.SetDraw("margin");
                }

                if (isStay)
                {
                    tempRegion = new HRegion(ObjVal);
                }
                _hWin.HalconWindow.DispObj(ObjVal);

                if (isShiftKey && _IsPaint)
                {
                    _hWin.HalconWindow.SetColor("yellow");
                    _hWin.HalconWindow.DispObj(paint);
                }
            }
            catch (Exception e1)
            {
                System.Console.WriteLine(e1.ToString());
            }

        }


        private void ItemAll_MouseMove(object sender, MouseEventArgs e)
        {
            _mouseInter = true;
        }

        private void ItemAll_MouseLeave(object sender, EventArgs e)
        {
            _mouseInter = false;
        }

        private void ItemAll_MouseEnter(object sender, EventArgs e)
        {
            _mouseInter = true;
        }

        /// <summary>
        /// Central redraw that almost every handler ends with. It stores the image, keeps clones
        /// when asked, and clears the window. It then either refits the view once after IsFirst, or
        /// maps _renderRect to the HALCON part and draws the image and all overlays.
        /// </summary>
        public virtual void SetHImage(HImage imgGrab, bool isOImage = false, bool isSImage = false)
        {
            try
            {
                // A null image leaves the previous image and the window content untouched.
                if (imgGrab == null) return;
                _hImage = imgGrab;
                // The original and secondary copies are independent clones (the earlier ones are
                // released). _hImage itself holds a reference to the caller's image.
                if (isOImage) { _oImage?.Dispose(); _oImage = imgGrab.Clone(); }
                if (isSImage) { _sImage?.Dispose(); _sImage = imgGrab.Clone(); }

                _hWin.HalconWindow.ClearWindow();  //控件清除

                if (_hImage != null && _hImage.IsInitialized())
                {

                    // SetShowImageType computes the rectangles and calls back into this method
                    // with _isFirst already false, so that nested call does the drawing.
                    if (_isFirst)
                    {
                        _isFirst = false;
                        //第一次执行改变加载图像的比例，且定义框文字功能赋值不影响之后功能 
                        SetShowImageType(_defaultShowImageType);
                    }
                    else
                    {
                        HTuple grabImageWidth, grabImageHeight;
                        HOperatorSet.GetImageSize(_hImage, out grabImageWidth, out grabImageHeight);
                        // Sets the paint mode back to HALCON's default gray-value display before
                        // the image is drawn.
                        _hWin.HalconWindow.SetPaint(new HTuple("default"));
                        // A zero window height makes the aspect ratio in SetShowImageType, and
                        // with it the rectangle, infinite. Drawing is skipped until the window has
                        // a usable size.
                        if (float.IsInfinity(_renderRect.Top) || float.IsInfinity(_renderRect.Left) || float.IsInfinity(_renderRect.Bottom) || float.IsInfinity(_renderRect.Right))
                        {
                            return;
                        }
                        // The fractions become pixel bounds. Example: _renderRect (−0.5, 0, 2, 1)
                        // on a 1000×1000 image gives rows 0 to 1000 and columns −500 to 1500, so
                        // the image is centered with empty space on both sides.
                        HOperatorSet.SetPart(_hWin.HalconWindow, (grabImageHeight * _renderRect.Top), (grabImageWidth * _renderRect.Left), (grabImageHeight * _renderRect.Bottom), (grabImageWidth * _renderRect.Right));

                        _hWin.HalconWindow.DispObj(imgGrab);

                        /*********************框文字区域越界展示（比如quick图）*************************/
                        HXLDCont rect = null;
                        // The boxed-text square is drawn as a yellow contour, so it stays visible
                        // even when it reaches past the image edge.
                        if (rectRegion != null && rectRegion.Area > 0)
                        {
                            rect = rectRegion.GenContourRegionXld("border");
                            _hWin.HalconWindow.SetColor("yellow");
                            _hWin.HalconWindow.DispObj(rect);
                            rect.Dispose();
                        }
                        /*********************框文字区域越界展示（比如quick图）*************************/

                        if (LstGraphics != null && LstGraphics.Count > 0)
                        {
                            _hWin.HalconWindow.SetColor("red");

                            // Each item sets its own color and draw mode. IsDot selects a dashed
                            // line with 6-pixel dashes and gaps; otherwise the line is solid. A
                            // message is written at the item's Row and Column even when the item
                            // has no object.
                            foreach (var item in LstGraphics)
                            {
                                if (item != null)
                                {
                                    if (item.Object != null && item.Object.IsInitialized())
                                    {
                                        _hWin.HalconWindow.SetColor(item.Color);
                                        _hWin.HalconWindow.SetDraw(item.Draw);
                                        if (item.IsDot)
                                        {
                                            _hWin.HalconWindow.SetLineStyle(new HTuple(6).TupleConcat(6).TupleConcat(6).TupleConcat(6));
                                        }
                                        else
                                        {
                                            _hWin.HalconWindow.SetLineStyle(new HTuple());
                                        }
                                        _hWin.HalconWindow.SetLineWidth(1);
                                        _hWin.HalconWindow.DispObj(item.Object);
                                    }
                                    if (!string.IsNullOrEmpty(item.Message))
                                    {
                                        _hWin.HalconWindow.SetColor(item.Color);
                                        _hWin.HalconWindow.SetTposition(item.Row, item.Column);
                                        _hWin.HalconWindow.WriteString(item.Message);
                                    }
                                }
                            }
                        }

                        // Each laser point is labeled at its matched position, yellow when found
                        // and red otherwise. The right-click menu chooses label, pixel or physical
                        // coordinates; physical ones show three decimals.
                        if (LaserPoints != null && LaserPoints.Count > 0)
                        {
                            foreach (var item in LaserPoints)
                            {
                                _hWin.HalconWindow.SetTposition((int)item.MatchRow, (int)item.MatchColumn);
                                if (item.IsFound) _hWin.HalconWindow.SetColor("yellow");
                                else _hWin.HalconWindow.SetColor("red");
                                switch (DefaultShowMarkType)
                                {
                                    case ShowMarkType.Label:
                                        _hWin.HalconWindow.WriteString($"{item.LabelX},{item.LabelY}");
                                        break;
                                    case ShowMarkType.Pixel:
                                        _hWin.HalconWindow.WriteString($"{item.MatchRow},{item.MatchColumn}");
                                        break;
                                    case ShowMarkType.Real:
                                        _hWin.HalconWindow.WriteString(item.PhysicRow.ToString("0.000") + "," + item.PhysicColumn.ToString("0.000"));
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }

                        // The ROI is drawn last, dashed and 3 pixels wide, so it sits above every
                        // other overlay. The line width goes back to 1 afterwards.
                        if (drawROI !=null)
                        {
                            this._hWin.HalconWindow.SetDraw("margin");
                            this._hWin.HalconWindow.SetLineWidth(3);
                            this._hWin.HalconWindow.SetLineStyle(new HTuple(6).TupleConcat(6).TupleConcat(6).TupleConcat(6));
                            drawROI.draw(this._hWin.HalconWindow);
                            this._hWin.HalconWindow.SetLineWidth(1);
                        }
                    }
                }

            }
            catch (Exception e1)
            {
                System.Console.WriteLine(e1.ToString());
            }
        }

        /// <summary>
        /// Appends the items without replacing ones that share a Description, then redraws. Without
        /// a current image the redraw does nothing, and the items appear at the next SetHImage.
        /// </summary>
        public void AddShowObjects(List<ObjectItem> objs)
        {
            if (LstGraphics == null)
            {
                LstGraphics = new List<ObjectItem>();
            }
            LstGraphics.AddRange(objs);
            SetHImage(_hImage);
        }

        public void AddShowObject(ObjectItem obj)
        {
            if (LstGraphics == null)
            {
                LstGraphics = new List<ObjectItem>();
            }

            // Items are unique by Description: a new item replaces the earlier one with the same
            // Description. AddShowObjects skips this check and appends duplicates. DisposeObj
            // leaves null entries, which are passed over.
            var objtmp = LstGraphics.FirstOrDefault(o => o != null && o.Description == obj.Description);

            if (objtmp != null)
            {
                LstGraphics.Remove(objtmp);
            }
            
            LstGraphics.Add(obj);
            // Redraws at once, so the replacement shows immediately.
            SetHImage(_hImage);
        }

        /// <summary>
        /// Blocks in HALCON's interactive rectangle drawing and returns the corners in image
        /// coordinates. While it runs, wheel zoom is off and IsDrawing suppresses the right-click
        /// menu. Afterwards the multi-color mode from the constructor is restored.
        /// </summary>
        public void DrawRectangle1(out double row1, out double column1, out double row2, out double column2)
        {
            this.CanWheel = false;
            this.IsDrawing = true;
            _hWin.HalconWindow.SetColor("yellow");
            _hWin.HalconWindow.DrawRectangle1(out row1, out column1, out row2, out column2);
            this.IsDrawing = false;
            _hWin.HalconWindow.SetColored(12);
            this.CanWheel = true;
        }

        /// <summary>
        /// Keeps the HALCON window filling the control, one pixel smaller in each direction. It
        /// refits with isForceChangedLevel false, so the zoom step and view center survive the
        /// resize. A zero or negative size is ignored.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.Width <= 0 || this.Height <= 0)
            {
                return;
            }
            _hWin?.SetBounds(0, 0, this.Width - 1, this.Height - 1);
            if (_hImage != null && _hImage.IsInitialized())
            {
                SetShowImageType(ShowImageType, false);
            }
        }

        /// <summary>
        /// Computes _renderBaseRect for the mode. When forced, it resets the view to that rectangle
        /// at level 1.0; otherwise it keeps the zoom step and rescales the current view. Without an
        /// initialized image it only records the mode as the default used after IsFirst.
        /// </summary>
        public void SetShowImageType(ShowImageType type, bool isForceChangedLevel = true)
        {
            this.ShowImageType = type;
            if (_hImage != null && _hImage.IsInitialized())
            {
                if (type == ShowImageType.Fill)
                {
                    _renderBaseRect = new RectangleF(0f, 0f, 1f, 1f);
                    if (isForceChangedLevel)
                    {
                        _renderRect = new RectangleF(0f, 0f, 1f, 1f);
                        // DEFAULT_SCALE_INDEX points to the level 1.0 in _scale_level, the base
                        // rectangle itself.
                        _scale_index = DEFAULT_SCALE_INDEX;
                    }
                    else
                    {
                        // Unforced Fill keeps the top-left corner while resizing, whereas the
                        // aspect-preserving branch keeps the center.
                        _renderRect = new RectangleF(_renderRect.X, _renderRect.Y, _renderBaseRect.Width * _scale_level[_scale_index], _renderBaseRect.Height * _scale_level[_scale_index]);
                    }
                }
                else
                {
                    float renderRectX, renderRectY, renderRectWidth, renderRectHeight;
                    float wndWidthHeightRate = (float)_hWin.WindowSize.Width / _hWin.WindowSize.Height;
                    _hImage.GetImageSize(out HTuple grabImageWidth, out HTuple grabImageHeight);
                    float imgWidthHeightRate = (float)(long)grabImageWidth / (float)(long)grabImageHeight;
                    // Example of the aspect-preserving fit: a window of 800×400 (ratio 2.0) and an
                    // image of 1000×1000 (ratio 1.0) give height 1, width 2.0 and X −0.5. The
                    // image fills the window height with equal bands left and right. A taller
                    // window takes the else branch and enlarges the height instead.
                    if (wndWidthHeightRate > imgWidthHeightRate)
                    {
                        renderRectHeight = 1;
                        renderRectWidth = (1 / imgWidthHeightRate) * wndWidthHeightRate;
                        renderRectY = 0;
                        renderRectX = -((renderRectWidth - 1) / 2);
                    }
                    else
                    {
                        renderRectWidth = 1;
                        renderRectHeight = (1 * imgWidthHeightRate) / wndWidthHeightRate;
                        renderRectX = 0;
                        renderRectY = -((renderRectHeight - 1) / 2);
                    }

                    _renderBaseRect = new RectangleF(renderRectX, renderRectY, renderRectWidth, renderRectHeight);
                    if (isForceChangedLevel)
                    {
                        _renderRect = new RectangleF(renderRectX, renderRectY, renderRectWidth, renderRectHeight);
                        _scale_index = DEFAULT_SCALE_INDEX;
                    }
                    else
                    {
                        float renderRectWidthTmp = _renderBaseRect.Width * _scale_level[_scale_index];
                        float renderRectHeightTmp = _renderBaseRect.Height * _scale_level[_scale_index];
                        // Keeps the current center. Example: a view (0.2, 0.2, 0.5, 0.5)
                        // recomputed to width and height 0.6 becomes (0.15, 0.15, 0.6, 0.6).
                        _renderRect = new RectangleF(_renderRect.X + _renderRect.Width / 2 - renderRectWidthTmp / 2, _renderRect.Y + _renderRect.Height / 2 - renderRectHeightTmp / 2, renderRectWidthTmp, renderRectHeightTmp);
                    }
                }
                // Redraws with the new rectangles. On the path from SetHImage, _isFirst is already
                // false, so this call does not come back here.
                SetHImage(_hImage);
            }
            else
            {
                _defaultShowImageType = type;
            }
        }


        /// <summary>
        /// 等比例显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menOriginSizeRate_Click(object sender, EventArgs e)
        {
            // Menu choices force the view back to level 1.0 in the chosen mode.
            SetShowImageType(ShowImageType.OriginSizeRate);
        }

        private void menFill_Click(object sender, EventArgs e)
        {
            SetShowImageType(ShowImageType.Fill);
        }

        private void menPixel_Click(object sender, EventArgs e)
        {
            // The mark type only changes the laser point labels, so a redraw is enough.
            _defaultShowMarkType = ShowMarkType.Pixel;

            SetHImage(_hImage);
        }

        private void menReal_Click(object sender, EventArgs e)
        {
            _defaultShowMarkType = ShowMarkType.Real;

            SetHImage(_hImage);
        }
     
        private void menLabel_Click(object sender, EventArgs e)
        {
            _defaultShowMarkType = ShowMarkType.Label;
            SetHImage(_hImage);
        }

        /// <summary>
        /// Releases only the designer components. The HALCON objects are released by DisposeObj,
        /// which this method does not call.
        /// </summary>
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
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menFill = new System.Windows.Forms.ToolStripMenuItem();
            this.menOriginSizeRate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.menPixel = new System.Windows.Forms.ToolStripMenuItem();
            this.menReal = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menFill,
            this.menOriginSizeRate,
            this.toolStripSeparator1,
            this.menLabel,
            this.menPixel,
            this.menReal});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(156, 120);
            // 
            // menFill
            // 
            this.menFill.Name = "menFill";
            this.menFill.Size = new System.Drawing.Size(155, 22);
            this.menFill.Text = "填充";
            this.menFill.Click += new System.EventHandler(this.menFill_Click);
            // 
            // menOriginSizeRate
            // 
            this.menOriginSizeRate.Name = "menOriginSizeRate";
            this.menOriginSizeRate.Size = new System.Drawing.Size(155, 22);
            this.menOriginSizeRate.Text = "原比例";
            this.menOriginSizeRate.Click += new System.EventHandler(this.menOriginSizeRate_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(152, 6);
            // 
            // menLabel
            // 
            this.menLabel.Name = "menLabel";
            this.menLabel.Size = new System.Drawing.Size(155, 22);
            this.menLabel.Text = "显示Label坐标";
            this.menLabel.Click += new System.EventHandler(this.menLabel_Click);
            // 
            // menPixel
            // 
            this.menPixel.Name = "menPixel";
            this.menPixel.Size = new System.Drawing.Size(155, 22);
            this.menPixel.Text = "显示像素坐标";
            this.menPixel.Click += new System.EventHandler(this.menPixel_Click);
            // 
            // menReal
            // 
            this.menReal.Name = "menReal";
            this.menReal.Size = new System.Drawing.Size(155, 22);
            this.menReal.Text = "显示激光坐标";
            this.menReal.Click += new System.EventHandler(this.menReal_Click);
            // 
            // FormMarkRender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FormMarkRender";
            this.Size = new System.Drawing.Size(175, 212);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The menu is not assigned as ContextMenuStrip. It is shown from _hWin_HMouseDown, so its
        /// check marks can be refreshed first.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menFill;
        private System.Windows.Forms.ToolStripMenuItem menOriginSizeRate;
        private System.Windows.Forms.ToolStripMenuItem menLabel;
        private System.Windows.Forms.ToolStripMenuItem menPixel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menReal;

        #endregion
    }
}
