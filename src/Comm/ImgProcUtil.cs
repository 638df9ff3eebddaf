/*
 * Provides helpers for Halcon images. MergeImage copies three single-channel byte planes into
 * managed arrays, combines them per pixel and builds a new image from the pinned result. CalAngle
 * loads the station's saved shape or NCC model from the profile folder, finds one instance in the
 * image and wraps it as a result holding a single part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using HalconDotNet;

namespace Brivono.Algorithm.Comm
{
    /// <summary>
    /// 图像处理工具
    /// </summary>
    public static class ImgProcUtil
    {
        /// <summary>
        /// One byte image f1·r + f2·g + f3·b, clipped to 0..255; the three images must have the
        /// same size.
        /// </summary>
        public static HImage MergeImage(HImage r, HImage g, HImage b, double f1, double f2, double f3)
        {
            byte[] pr = Plane(r, out int w, out int h);
            byte[] pg = Plane(g, out _, out _);
            byte[] pb = Plane(b, out _, out _);
            var merged = new byte[pr.Length];
            // Example: weights 0.299, 0.587, 0.114 on pixel (200,100,50) give 59.8+58.7+5.7=124.2,
            // stored as 124; negative sums clip to 0 and sums over 255 clip to 255.
            for (int i = 0; i < merged.Length; i++)
            {
                double v = f1 * pr[i] + f2 * pg[i] + f3 * pb[i];
                merged[i] = (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
            }
            var img = new HImage();
            // The array is pinned so the garbage collector cannot move it while GenImage1 reads
            // from its address; the handle is freed once GenImage1 has returned.
            GCHandle handle = GCHandle.Alloc(merged, GCHandleType.Pinned);
            try
            {
                img.GenImage1("byte", w, h, handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
            return img;
        }

        private static byte[] Plane(HImage img, out int w, out int h)
        {
            // Takes only the first channel's pointer and ignores the pixel type, reading w*h bytes
            // as one byte per pixel.
            IntPtr ptr = img.GetImagePointer1(out string type, out w, out h);
            var bytes = new byte[w * h];
            Marshal.Copy(ptr, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Finds the station's fine model of channel a (the rough model when onlyRough) in img,
        /// as the reference position search of step 4 does, and returns the part's angle in
        /// degrees. The result holds the image and the found part; msg says why nothing was found
        /// (the angle is then 0).
        /// </summary>
        public static double CalAngle(ProductInfo product, HImage img, ref ResultInfo result, ref string msg, int pos)
        {
            var posInfo = product.GetPos(pos);
            // For example, profile 3 at station 2 reads its models from "3/Pos2/".
            string dir = product.id + "/Pos" + pos + "/";
            HTuple rows, cols, angle, score;
            if (!AppCfg.Cfg.onlyRough)
            {
                string file = dir + "small_a.shm";
                if (!File.Exists(file))
                {
                    msg = "模板文件不存在：" + file;
                    return 0;
                }
                // Only the first fine-match parameter set is used.
                var m = posInfo.FineMatchs[0];
                var model = new HShapeModel();
                model.ReadShapeModel(file);
                model.SetShapeModelParam("min_contrast", m.contrast);
                // The angle range is stored in degrees and converted to radians; minScore is
                // stored as a percent, so 70 becomes 0.7, and only the best single instance is
                // searched for.
                img.FindShapeModel(model, new HTuple(m.angleStart).TupleRad(), new HTuple(m.angleEnd).TupleRad(), m.minScore / 100.0, 1,
                    m.overLap, "least_squares_very_high", m.numLevels, m.greediness, out rows, out cols, out angle, out score);
            }
            else
            {
                string file = dir + "smallrough.shm";
                if (!File.Exists(file))
                {
                    msg = "粗定位模板不存在：" + file;
                    return 0;
                }
                var m = posInfo.RoughMatch;
                var model = new HNCCModel();
                model.ReadNccModel(file);
                model.SetNccModelParam("min_contrast", m.contrast);
                // The search runs on a shrunk image, e.g. ResizeRate 4 turns 2000x1600 into
                // 500x400; the found positions are scaled back up below.
                HImage zoom = img.ZoomImageFactor(1.0 / posInfo.ResizeRate, 1.0 / posInfo.ResizeRate, "constant");
                if (zoom.CountChannels() > 1)
                {
                    // The NCC search runs on one channel, so a colour image is converted to grey
                    // first.
                    zoom = zoom.Rgb1ToGray();
                }
                zoom.FindNccModel(model, new HTuple(m.angleStart).TupleRad(), new HTuple(m.angleEnd).TupleRad(), m.minScore / 100.0, 1,
                    m.overLap, "true", 0, out rows, out cols, out angle, out score);
                rows = rows * posInfo.ResizeRate;
                cols = cols * posInfo.ResizeRate;
            }
            // The result is created before hits are checked, so the caller gets the image even
            // when nothing is found.
            result = new ResultInfo { Imgs = new List<HImage> { img } };
            if (rows.TupleLength() == 0)
            {
                msg = "未找到模板";
                return 0;
            }
            // The found part is stored under row key 1 with the OK class, so it is drawn as an OK
            // rectangle.
            var small = new SmallInfo { Row = rows[0].D, Column = cols[0].D, defectID = product.OKClassID() };
            small.Rect = new HRegion();
            // A CropHeight by CropWidth box is centred on the hit, e.g. row 500 with CropHeight
            // 100 spans rows 450 to 550.
            small.Rect.GenRectangle1(small.Row - posInfo.CropHeight / 2.0, small.Column - posInfo.CropWidth / 2.0,
                small.Row + posInfo.CropHeight / 2.0, small.Column + posInfo.CropWidth / 2.0);
            var map = new SmallInfoMap();
            map.SmallInfos.Add(small);
            result.SmallsByRow = new Dictionary<int, SmallInfoMap> { { 1, map } };
            msg = "匹配分数：" + score[0].D.ToString("0.00");
            // Converts radians to degrees, e.g. 0.1 rad becomes about 5.73°.
            return angle[0].D * 180 / Math.PI;
        }
    }
}
