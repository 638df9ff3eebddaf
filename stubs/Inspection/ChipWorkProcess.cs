// Stand-in for the machine's inspection engine (the inspection worker behind BLL.CWP), written for
// this program. Its ONE simple rule:
//   The part is found in channel 0 with the station's fine model <id>/Pos<n>/small_a.shm (search
//   parameters FineMatchs[0], image SpaceImgs[0][imgspace]); without a model file or a match the
//   model pose (ModelRows/Cols/Angles[0]) is used. For every enabled region of MulRegions[ch] whose
//   HeiDianDefect is enabled and whose file <id>/Pos<n>/region_<ch>_<regionid>.tif exists, the
//   region is moved by the rigid transform from its reference pose (RegionModelRows/Cols/Angles[ch]
//   + OffsetRow/Col/Angle, angles in radians) to the found pose; pixels of the channel's gray image
//   inside it with gray <= DarkMax (50) are split into 8-connected blobs, and a blob of area
//   >= MinBlobArea (20 px) fails entry 0 ("黑白点") of that region and adds a flaw. The other 18
//   entries always pass. The part's class is the OK class when everything passes, otherwise the
//   NG class with the smallest Level.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Brivono.Algorithm.Comm;
using HalconDotNet;

namespace Brivono.Algorithm.SolidWelding
{
    /// <summary>
    /// Inspection worker: each command is processed on a thread-pool thread and its InspectDone is
    /// raised on the thread (synchronization context) that queued it, with a result of the
    /// worker's own: the command's data and copies of its images, so whoever shows or disposes the
    /// result leaves the command's images for the next run.
    /// </summary>
    public class ChipWorkProcess
    {
        /// <summary>Gray level up to which a pixel counts as dark.</summary>
        public const int DarkMax = 50;
        /// <summary>Smallest dark blob area (pixels) that fails a region.</summary>
        public const int MinBlobArea = 20;
        /// <summary>Entries per region in SmallInfo.RegionResult.</summary>
        public const int DefectTypeCount = 19;

        public ProductInfo CurrProduct { get; set; }

        public CheckTool checkTool = new CheckTool();

        private readonly Dictionary<string, object> cache = new Dictionary<string, object>();
        private int cmdCounter;

        /// <summary>
        /// Sets the product; reset (or reload) drops the cached models and region files so edited
        /// files are read again.
        /// </summary>
        public void Init(ProductInfo product, bool reset, bool reload = false)
        {
            CurrProduct = product;
            if (reset || reload)
            {
                lock (cache) cache.Clear();
            }
        }

        public void AddShmImg(ICmd cmd)
        {
            ResultInfo result = cmd?.result;
            if (result == null) return;
            ProductInfo product = cmd.NewProduct ?? CurrProduct;
            int index = Interlocked.Increment(ref cmdCounter);
            SynchronizationContext context = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var output = new Output();
                var watch = Stopwatch.StartNew();
                try
                {
                    Run(product, result, output);
                }
                catch (Exception ex)
                {
                    AppLog.Error("检测失败：" + ex);
                }
                output.ProcTime = watch.ElapsedMilliseconds;
                SendOrPostCallback done = __ =>
                {
                    // A command disposed meanwhile gets no event.
                    if (cmd.result != result) return;
                    cmd.InspectDone(index, new ResultInfo
                    {
                        ImgFiles = result.ImgFiles,
                        Imgs = output.Imgs,
                        SpaceImgs = output.SpaceImgs,
                        SmallsByRow = output.SmallsByRow,
                        BigIndex = result.BigIndex,
                        Pos = result.Pos,
                        needShow = result.needShow,
                        WaferTitle = result.WaferTitle,
                        IsCenter = result.IsCenter,
                        CmdIndex = result.CmdIndex,
                        FindTime = output.FindTime,
                        ProcTime = output.ProcTime,
                    });
                };
                if (context != null) context.Post(done, null);
                else done(null);
            });
        }

        /// <summary>Results are gathered here and handed to the command on the caller's thread.</summary>
        private class Output
        {
            public List<HImage> Imgs;
            public List<List<HImage>> SpaceImgs;
            public Dictionary<int, SmallInfoMap> SmallsByRow;
            public long FindTime;
            public long ProcTime;
        }

        private void Run(ProductInfo product, ResultInfo result, Output output)
        {
            int posNo = (int)result.Pos;
            PositionInfo pos = product.GetPos(posNo);
            string dir = product.id + "/Pos" + posNo + "/";

            output.Imgs = result.Imgs.Select(i => i.Clone()).ToList();
            output.SpaceImgs = output.Imgs.Select(SpaceImages).ToList();

            // Part pose: fine model of channel 0, else the model pose.
            double row = At(pos.ModelRows, 0), col = At(pos.ModelCols, 0), angle = At(pos.ModelAngles, 0);
            var find = Stopwatch.StartNew();
            HShapeModel model = Cached(dir + "small_a.shm", f => { var m = new HShapeModel(); m.ReadShapeModel(f); return m; }) as HShapeModel;
            if (model != null && pos.FineMatchs.Count > 0)
            {
                MatchInfo m = pos.FineMatchs[0];
                List<HImage> spaces = output.SpaceImgs[0];
                HImage image = spaces[m.imgspace >= 0 && m.imgspace < spaces.Count ? m.imgspace : 0];
                model.SetShapeModelParam("min_contrast", m.contrast);
                image.FindShapeModel(model, new HTuple(m.angleStart).TupleRad(), new HTuple(m.angleEnd).TupleRad(), m.minScore / 100.0, 1,
                    m.overLap, "least_squares_very_high", m.numLevels, m.greediness, out HTuple rows, out HTuple cols, out HTuple angles, out HTuple score);
                if (rows.TupleLength() > 0)
                {
                    row = rows[0].D;
                    col = cols[0].D;
                    angle = angles[0].D;
                }
            }
            output.FindTime = find.ElapsedMilliseconds;

            var small = new SmallInfo { Row = row, Column = col };
            small.Rect = new HRegion();
            small.Rect.GenRectangle1(row - pos.CropHeight / 2.0, col - pos.CropWidth / 2.0, row + pos.CropHeight / 2.0, col + pos.CropWidth / 2.0);

            DefectInfo ng = product.Defects.Where(d => d.id != product.OKClassID()).OrderBy(d => d.Level).FirstOrDefault();
            int ngID = ng == null ? -1 : ng.id;
            for (int ch = 0; ch < result.Imgs.Count; ch++)
            {
                var chResult = new List<List<bool>>();
                List<RegionInfo> regions = ch < pos.MulRegions.Count ? pos.MulRegions[ch] : new List<RegionInfo>();
                List<HImage> spaces = output.SpaceImgs[ch];
                HImage gray = spaces.Count > 1 ? spaces[1] : spaces[0];
                foreach (RegionInfo region in regions)
                {
                    var entries = Enumerable.Repeat(true, DefectTypeCount).ToList();
                    chResult.Add(entries);
                    if (!region.enabled || region.HeiDianDefect == null || !region.HeiDianDefect.enabled || ch >= pos.RegionModelRows.Count) continue;
                    var saved = Cached(dir + "region_" + ch + "_" + region.id + ".tif", f => { var r = new HRegion(); r.ReadRegion(f); return r; }) as HRegion;
                    if (saved == null) continue;
                    var mat = new HHomMat2D();
                    mat.VectorAngleToRigid(pos.RegionModelRows[ch] + region.OffsetRow, At(pos.RegionModelCols, ch) + region.OffsetCol,
                        At(pos.RegionModelAngles, ch) + region.OffsetAngle, row, col, angle);
                    HRegion moved = saved.AffineTransRegion(mat, "nearest_neighbor");
                    HRegion blobs = gray.ReduceDomain(moved).Threshold(0.0, DarkMax).Connection()
                        .SelectShape("area", "and", MinBlobArea, double.MaxValue);
                    if (blobs.CountObj() > 0)
                    {
                        HTuple areas = blobs.AreaCenter(out HTuple _, out HTuple _);
                        double maxArea = areas.TupleLength() > 0 ? Enumerable.Range(0, areas.TupleLength()).Max(i => areas[i].D) : 0;
                        entries[0] = false;
                        small.Flaws.Add(new FlawInfo
                        {
                            imgChannel = ch + 1,
                            regionID = region.id,
                            defectIndex = 0,
                            defectID = ngID,
                            desc = "黑白点面积:" + maxArea + "px,个数:" + blobs.CountObj(),
                        });
                    }
                }
                small.RegionResult.Add(chResult);
            }
            small.defectID = small.Flaws.Count == 0 ? product.OKClassID() : ngID;
            small.defectData = small.Flaws.Count == 0 ? "" : small.Flaws[0].desc;
            var map = new SmallInfoMap();
            map.SmallInfos.Add(small);
            output.SmallsByRow = new Dictionary<int, SmallInfoMap> { { 1, map } };
        }

        /// <summary>[original, gray, R, G, B, H, S, V] of a colour image; only the original of a gray one.</summary>
        private static List<HImage> SpaceImages(HImage img)
        {
            var list = new List<HImage> { img.Clone() };
            if (img.CountChannels() == 3)
            {
                HImage r = img.Decompose3(out HImage g, out HImage b);
                HImage h = r.TransFromRgb(g, b, out HImage s, out HImage v, "hsv");
                list.AddRange(new[] { r.Rgb3ToGray(g, b), r, g, b, h, s, v });
            }
            return list;
        }

        private static double At(List<double> values, int i)
        {
            return i < values.Count ? values[i] : 0;
        }

        /// <summary>The object read from file (cached until the next reset); null when the file is missing.</summary>
        private object Cached(string file, Func<string, object> read)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(file, out object obj))
                {
                    obj = File.Exists(file) ? read(file) : null;
                    cache[file] = obj;
                }
                return obj;
            }
        }
    }
}
