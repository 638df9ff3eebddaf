/*
 * Gives four draggable ROI shapes that share one centre handle: createROI sizes them from the
 * image, distToClosestHandle lets a caller pick the ROI nearest the mouse, and moveByHandle shifts
 * the centre while the half sizes stay fixed. Each subclass only builds a new HRegion from these
 * values.
 */
using System;
using HalconDotNet;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 可拖动的ROI基类：以中心点为拖动手柄，x为列、y为行（图像坐标）。
    /// 交给FormSuperRender.SetROI后按当前图像大小放置（图像中心、约四分之一大小），此前不绘制。
    /// </summary>
    public abstract class ROI
    {
        /// <summary>
        /// 中心行、列
        /// </summary>
        protected double midR, midC;

        /// <summary>
        /// 默认半宽、半高（图像宽高的四分之一）
        /// </summary>
        protected double halfW, halfH;

        /// <summary>
        /// 是否已按图像大小放置
        /// </summary>
        public bool IsCreated { get; private set; }

        /// <summary>
        /// 按图像大小放置默认形状
        /// </summary>
        public void createROI(int width, int height)
        {
            // For a 640 x 480 image this gives centre (row 240, column 320) and half sizes 160 by
            // 120, so the default shape covers the middle half of each axis.
            midR = height / 2.0;
            midC = width / 2.0;
            // The floor of 1 keeps tiny images from giving a zero-size shape: a width of 2 gives
            // 0.5, which is raised to 1.
            halfW = Math.Max(width / 4.0, 1);
            halfH = Math.Max(height / 4.0, 1);
            IsCreated = true;
        }

        /// <summary>
        /// 当前位置的ROI区域（新对象）
        /// </summary>
        public abstract HRegion getRegion();

        /// <summary>
        /// 绘制ROI及中心手柄（线宽、线型由调用方设定）
        /// </summary>
        public void draw(HWindow window)
        {
            // Before createROI the centre and sizes are still zero, so nothing is drawn.
            if (!IsCreated) return;
            window.SetColor("cyan");
            window.DispObj(getRegion());
            HRegion handle = new HRegion();
            handle.GenRectangle2(midR, midC, 0, 8, 8);
            window.DispObj(handle);
        }

        /// <summary>
        /// 到最近手柄（中心）的距离
        /// </summary>
        public double distToClosestHandle(double x, double y)
        {
            // Returning MaxValue makes an unplaced ROI lose any nearest-handle comparison.
            if (!IsCreated) return double.MaxValue;
            // Euclidean distance, with x measured against the column and y against the row: centre
            // (320, 240) and mouse (323, 244) give 5.
            return Math.Sqrt((x - midC) * (x - midC) + (y - midR) * (y - midR));
        }

        /// <summary>
        /// 移动ROI，使中心跟随鼠标
        /// </summary>
        public void moveByHandle(double x, double y)
        {
            midC = x;
            midR = y;
        }
    }

    /// <summary>
    /// 轴向矩形
    /// </summary>
    public class ROIRectangle1 : ROI
    {
        public override HRegion getRegion()
        {
            HRegion region = new HRegion();
            region.GenRectangle1(midR - halfH, midC - halfW, midR + halfH, midC + halfW);
            return region;
        }
    }

    /// <summary>
    /// 圆
    /// </summary>
    public class ROICircle : ROI
    {
        public override HRegion getRegion()
        {
            HRegion region = new HRegion();
            // The smaller half size is the radius, so the circle fits inside the default
            // rectangle: 120 for a 640 x 480 image.
            region.GenCircle(midR, midC, Math.Min(halfW, halfH));
            return region;
        }
    }

    /// <summary>
    /// 水平线段
    /// </summary>
    public class ROILine : ROI
    {
        public override HRegion getRegion()
        {
            HRegion region = new HRegion();
            region.GenRegionLine(midR, midC - halfW, midR, midC + halfW);
            return region;
        }
    }

    /// <summary>
    /// 带角度矩形（默认角度0）
    /// </summary>
    public class ROIRectangle2 : ROI
    {
        public override HRegion getRegion()
        {
            HRegion region = new HRegion();
            region.GenRectangle2(midR, midC, 0, halfW, halfH);
            return region;
        }
    }
}
