/*
 * Extends the mark-rendering control with result overlays and extra mouse tools: OK/NG part
 * rectangles, text, a kept region, brush strokes, a draggable ROI and a region moved by Ctrl+left
 * drag. SetHImage draws the image through the base class and then paints DrawOverlays on top. A
 * depth counter limits overlays to the outermost call when the base code re-enters SetHImage. The
 * WinForms mouse handlers record the press point, whether the mouse dragged and whether a tool was
 * armed. The Halcon handlers use these to decide, per left press, whether to paint, drag the ROI,
 * translate or raise ProcUp on a plain click.
 */
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding.UI;
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Brivono.Algorithm.SolidWelding
{
    /// <summary>
    /// 用于图像显示的控件类（FormMarkRender的完整名称版）
    /// 在其上叠加显示检测结果（晶粒框、文字），并提供画笔、屏蔽、ROI、区域平移等鼠标事件。
    /// 鼠标处理挂在基类之后（同一HWindowControl事件，后订阅后执行），HMouseEventArgs的X为列、Y为行。
    /// </summary>
    public class FormSuperRender : Brivono.Algorithm.Chip.FormMarkRender
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormSuperRender()
        {
            // 首张图像按默认显示方式适配窗口（否则缩放级别停在最小一级，窗口一变大小图像即放大16倍）
            IsFirst = true;
            HWin.HMouseDown += new HMouseEventHandler(Super_HMouseDown);
            HWin.HMouseMove += new HMouseEventHandler(Super_HMouseMove);
            HWin.HMouseUp += new HMouseEventHandler(Super_HMouseUp);
            // The window-pixel events only feed the drag threshold and toolArmed; the Halcon
            // handlers read those fields.
            HWin.MouseDown += new MouseEventHandler(HWin_MouseDown);
            HWin.MouseMove += new MouseEventHandler(HWin_MouseMove);
            HWin.MouseUp += new MouseEventHandler(HWin_MouseUp);
        }

        #endregion

        #region 成员变量

        /// <summary>
        /// 区域显示方式
        /// </summary>
        public ShowRegionType DefaultShowRegionType { get; set; }

        /// <summary>
        /// 各通道的颜色空间图
        /// </summary>
        public List<List<HImage>> SpaceImages { get; set; }

        /// <summary>
        /// AI检出区域
        /// </summary>
        public List<HRegion> AiDetects { get; set; }

        /// <summary>
        /// 是否正在编辑屏蔽区域（左键按下触发SubDown，右键弹起结束）
        /// </summary>
        public bool IsSubbing { get; set; }

        private bool _canTranslate;

        /// <summary>
        /// 是否处于区域平移模式（Ctrl+左键拖动保留区域，右键确认）；其间不弹右键菜单
        /// </summary>
        public bool canTranslate
        {
            get { return _canTranslate; }
            // Entering or leaving translate mode also sets IsDrawing, which is what keeps the
            // right-click menu hidden during translation.
            set { _canTranslate = value; IsDrawing = value; }
        }

        /// <summary>
        /// 左键是否按下、按下后是否拖动过
        /// </summary>
        private bool leftDown, moved;

        /// <summary>
        /// 本次左键按下是画笔、拖动ROI还是平移区域
        /// </summary>
        private bool painting, roiDragging, translating;

        /// <summary>
        /// 本次右键弹起前画笔、橡皮擦或屏蔽是否开启（基类弹起处理会先关闭画笔和橡皮擦）
        /// </summary>
        private bool toolArmed;

        /// <summary>
        /// 鼠标按下时在窗口中的位置
        /// </summary>
        private Point downPoint;

        /// <summary>
        /// 平移起点（行、列）
        /// </summary>
        private int transRow, transCol;

        /// <summary>
        /// 已平移的区域、正在拖动中的区域
        /// </summary>
        private HRegion transRegion, transMoving;

        /// <summary>
        /// SetHImage嵌套层数，只在最外层叠加显示
        /// </summary>
        private int drawDepth;

        public event UI.PaintEventHandler PaintEvent;
        public event SubMouseDown SubDown;
        public event DrawManualUp DrawUp;
        public event TranslateEventHandler TranslateEvent;
        /// <summary>
        /// 隐藏基类同名事件（基类事件在子类中不能触发）
        /// </summary>
        public new event ProcMouseUp ProcUp;
        /// <summary>
        /// 隐藏基类同名事件：右键弹起结束画笔、橡皮擦或屏蔽时触发一次
        /// </summary>
        public new event PaintMouseUp PaintUp;

        #endregion

        /// <summary>
        /// 重绘当前图像及叠加内容；无图像或图像已释放时清空窗口，并丢弃该图像及其晶粒框
        /// </summary>
        public void SetHImage()
        {
            // The image can be disposed elsewhere, so it is checked with IsInitialized as well as
            // for null.
            if (_hImage != null && _hImage.IsInitialized())
                SetHImage(_hImage);
            else
            {
                // Clearing SmallsByRow drops the rectangles of the lost image, so they are not
                // drawn over the next one.
                _hImage = null;
                SmallsByRow = null;
                HWin.HalconWindow.ClearWindow();
            }
        }

        public override void SetHImage(HImage imgGrab, bool isOImage = false, bool isSImage = false)
        {
            // 保留区域属于保留时的图像：换上另一图像（或无图像）时丢弃
            if (imgGrab != _hImage)
            {
                // The comparison is by reference, so the parameterless overload, which passes
                // _hImage itself, keeps the region, while an equal but separate image drops it.
                tempRegion?.Dispose();
                tempRegion = null;
            }
            if (imgGrab == null)
            {
                // Null goes through the parameterless overload, which clears the window and the
                // part rectangles.
                _hImage = null;
                SetHImage();
                return;
            }
            // 显示区域按图像比例保存：换上尺寸不同的图像时按当前显示方式重新适配，否则图像被拉伸
            bool refit = imgGrab != null && imgGrab.IsInitialized() && _hImage != null && _hImage.IsInitialized() && SizeOf(imgGrab) != SizeOf(_hImage);
            // The base SetHImage or SetShowImageType may call back into this override; only when
            // the count returns to 0 are the overlays drawn, once, after the last redraw.
            drawDepth++;
            try
            {
                base.SetHImage(imgGrab, isOImage, isSImage);
                if (refit) SetShowImageType(ShowImageType, true);
            }
            finally
            {
                // The finally block keeps the count balanced if the base throws; the overlays are
                // then skipped and the exception propagates.
                drawDepth--;
            }
            if (drawDepth == 0) DrawOverlays();
        }

        private static Size SizeOf(HImage image)
        {
            image.GetImageSize(out int w, out int h);
            return new Size(w, h);
        }

        /// <summary>
        /// 重绘叠加内容
        /// </summary>
        public void RefreshRegions()
        {
            // Redraws from the current image, so the overlays pick up any changed SmallsByRow,
            // TextList or kept region.
            SetHImage();
        }

        /// <summary>
        /// 设置可拖动ROI，按当前图像大小放置
        /// </summary>
        public new void SetROI(ROI roi)
        {
            // Only an ROI not yet created is sized to the image; with no image the ROI is passed
            // to the base class unchanged.
            if (roi != null && !roi.IsCreated && _hImage != null && _hImage.IsInitialized())
            {
                _hImage.GetImageSize(out int w, out int h);
                roi.createROI(w, h);
            }
            base.SetROI(roi);
            SetHImage();
        }

        /// <summary>
        /// 叠加显示晶粒框（OK绿、NG红）、文字列表和平移中的区域
        /// </summary>
        private void DrawOverlays()
        {
            if (_hImage == null) return;
            HWindow win = HWin.HalconWindow;
            try
            {
                // An empty tuple sets a solid line; line style, width and fill mode are set again
                // before each drawing because earlier drawing may have changed them.
                win.SetLineStyle(new HTuple());
                win.SetLineWidth(1);
                win.SetDraw("margin");
                bool drawn = false;
                // While the mouse drags, the moving copy is shown; otherwise the last placed
                // position is shown.
                HRegion trans = transMoving ?? transRegion;
                // DispObj(..., isStay)保留的区域在重绘图像（平移、缩放、画笔/橡皮擦预览）后继续显示；平移区域时显示移动中的区域
                if (tempRegion != null && tempRegion.IsInitialized() && !(canTranslate && trans != null))
                {
                    // The kept region is hidden while a translated copy is shown, so only one
                    // version of it is visible; SetColored(12) cycles 12 colours over its parts.
                    win.SetColored(12);
                    win.DispObj(tempRegion);
                }
                if (SmallsByRow != null && SmallsByRow.Count > 0)
                {
                    // Rectangles whose defectID equals the profile's OK class are drawn green and
                    // all others red; with no profile, class 0 counts as OK.
                    int okID = CurrProduct != null ? CurrProduct.OKClassID() : 0;
                    foreach (var map in SmallsByRow.Values)
                    {
                        if (map == null) continue;
                        foreach (var small in map.SmallInfos)
                        {
                            // Skips parts whose rectangle was never generated or has already been
                            // disposed.
                            if (small == null || small.Rect == null || !small.Rect.IsInitialized()) continue;
                            win.SetColor(small.defectID == okID ? "green" : "red");
                            win.DispObj(small.Rect);
                            drawn = true;
                        }
                    }
                }
                if (TextList != null)
                {
                    foreach (var item in TextList)
                    {
                        win.SetColor(item.Color);
                        win.SetTposition(item.Row, item.Col);
                        win.WriteString(item.Msg);
                        drawn = true;
                    }
                }
                if (canTranslate && trans != null)
                {
                    win.SetColor("yellow");
                    win.DispObj(trans);
                    drawn = true;
                }
                // Restores the 12-colour mode that the single SetColor calls replaced.
                if (drawn) win.SetColored(12);
            }
            catch (Exception e1)
            {
                // Drawing errors are only written to the console; the image already drawn stays on
                // screen.
                Console.WriteLine(e1.ToString());
            }
        }

        /// <summary>
        /// 平移区域
        /// </summary>
        private static HRegion TranslateRegion(HRegion region, double dRow, double dCol)
        {
            HHomMat2D mat = new HHomMat2D();
            // A rigid transform with zero angle is a pure shift: a drag from (100,200) to
            // (130,190) moves the region 30 rows down and 10 columns left.
            mat.VectorAngleToRigid(0, 0, 0, dRow, dCol, 0);
            return region.AffineTransRegion(mat, "nearest_neighbor");
        }

        private static HRegion EmptyRegion()
        {
            // Gives translation an empty region to move when nothing is kept.
            HRegion region = new HRegion();
            region.GenEmptyRegion();
            return region;
        }

        /// <summary>
        /// 记录按下位置（先于HMouseDown）；左键拖动超过2像素视为拖动
        /// </summary>
        private void HWin_MouseDown(object sender, MouseEventArgs e)
        {
            downPoint = e.Location;
            moved = false;
        }

        private void HWin_MouseUp(object sender, MouseEventArgs e)
        {
            // Computed on every release: only a right release while the brush, eraser or masking
            // is on sets it, and Super_HMouseUp reads it to raise PaintUp.
            toolArmed = e.Button == MouseButtons.Right && (CanPaint || IsReducing || IsSubbing);
        }

        private void HWin_MouseMove(object sender, MouseEventArgs e)
        {
            // A move of more than 2 px on either axis, e.g. 3 px right, makes the press a drag;
            // smaller jitter still counts as a click.
            if (e.Button == MouseButtons.Left && (Math.Abs(e.X - downPoint.X) > 2 || Math.Abs(e.Y - downPoint.Y) > 2)) moved = true;
        }

        /// <summary>
        /// 左键按下（基类已处理完：isDraw为是否抓住ROI）
        /// </summary>
        private void Super_HMouseDown(object sender, HMouseEventArgs e)
        {
            if (_hImage == null || e.Button != MouseButtons.Left) return;
            // Halcon coordinates are truncated to whole pixels, with X as the column and Y as the
            // row.
            int row = (int)e.Y, col = (int)e.X;
            leftDown = true;
            // isDraw from the base class means the ROI was grabbed, and that excludes painting and
            // translating for this press.
            roiDragging = isDraw;
            // 画笔按住Shift拖动才绘制（与基类一致：Shift时不移动图像）
            painting = !isDraw && CanPaint && !IsReducing && (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            translating = !isDraw && canTranslate && (Control.ModifierKeys & Keys.Control) == Keys.Control;
            // Stops the base class from panning the image while painting or translating; the left
            // release turns it back on.
            if (painting || translating) CanMove = false;
            if (translating)
            {
                transRow = row;
                transCol = col;
                // The first Ctrl press clones the kept region, so later disposal of tempRegion
                // does not affect it; later presses continue from the already moved region.
                if (transRegion == null) transRegion = tempRegion != null ? tempRegion.Clone() : EmptyRegion();
            }
            // SubDown is raised on every left press while masking, even when the press also grabs
            // the ROI.
            if (IsSubbing) SubDown?.Invoke(row, col);
        }

        private void Super_HMouseMove(object sender, HMouseEventArgs e)
        {
            if (_hImage == null || !leftDown) return;
            int row = (int)e.Y, col = (int)e.X;
            if (translating)
            {
                // The offset is measured from the press point against transRegion rather than
                // added up per move, so the copy follows the cursor without drift.
                transMoving = TranslateRegion(transRegion, row - transRow, col - transCol);
                SetHImage();
            }
            else if (painting)
            {
                // A new stroke region is made for each move and handed to PaintEvent; Rectangle2
                // with half-lengths PaintRadius gives a square with sides of 2×PaintRadius.
                HRegion stroke = new HRegion();
                if (IsRect)
                    stroke.GenRectangle2(row, col, 0, PaintRadius, PaintRadius);
                else
                    stroke.GenCircle(row, col, PaintRadius);
                PaintEvent?.Invoke(stroke);
            }
        }

        private void Super_HMouseUp(object sender, HMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Ignores a release whose press was skipped, for example a press made with no
                // image shown.
                if (!leftDown) return;
                leftDown = false;
                if (translating)
                {
                    translating = false;
                    CanMove = true;
                    // Commits the moved position so the next press starts from it; a press without
                    // a move leaves transRegion as it was.
                    if (transMoving != null) transRegion = transMoving;
                    transMoving = null;
                }
                else if (painting)
                {
                    painting = false;
                    CanMove = true;
                }
                else if (roiDragging)
                {
                    roiDragging = false;
                    // Reports the ROI region after the drag ends.
                    if (DrawROI != null) DrawUp?.Invoke(DrawROI.getRegion());
                }
                else if (!moved && !IsSelectSmall && SmallsByRow != null && SmallsByRow.Count > 0)
                {
                    // In single-select mode the click selects a part (base class) instead.
                    ProcUp?.Invoke(CurrProduct);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (IsSubbing)
                {
                    IsSubbing = false;
                    CanMove = true;
                }
                if (canTranslate)
                {
                    // Confirming without any Ctrl drag reports the kept region unmoved, or an
                    // empty one; the state is cleared before the event, so a handler can start a
                    // new translation.
                    HRegion region = transRegion ?? (tempRegion != null ? tempRegion.Clone() : EmptyRegion());
                    transRegion = null;
                    transMoving = null;
                    canTranslate = false;
                    TranslateEvent?.Invoke(region);
                }
                // Uses toolArmed because the base release handling has already switched the brush
                // flags off by this point.
                if (toolArmed) PaintUp?.Invoke();
            }
        }
    }
}
