/*
 * Carries one inspection from command to result. ICmd holds the command id, the profile to inspect
 * with and a result, and it passes completion on to subscribers of InspectDoneEvent. ResultInfo
 * owns the Halcon objects of one inspection: channel images, colour-space images, rows of parts
 * and AI regions. Its Dispose frees all of them. SmallInfoMap and SmallInfo hold the per-row and
 * per-part results, including flaws and per-channel, per-region pass flags.
 */
using System;
using System.Collections.Generic;
using HalconDotNet;
using static Brivono.Client.Proto.InspectService;

namespace Brivono.Algorithm.Comm
{
    public delegate void InspectDoneHandler(int index, ResultInfo result);

    /// <summary>
    /// 检测命令：一颗晶粒的各通道图像，交给检测线程处理
    /// </summary>
    public class ICmd : IDisposable
    {
        public ResultInfo result;
        public string CmdIndex;
        /// <summary>
        /// 本次检测使用的料型参数
        /// </summary>
        public ProductInfo NewProduct;

        public event InspectDoneHandler InspectDoneEvent;

        /// <summary>
        /// Raised by the inspection worker when the command is done, with the worker's result.
        /// </summary>
        public void InspectDone(int index, ResultInfo done)
        {
            // With no subscribers this does nothing. Handlers run on the thread that calls
            // InspectDone, so WinForms handlers must marshal to the UI thread before touching
            // controls.
            InspectDoneEvent?.Invoke(index, done);
        }

        public void Dispose()
        {
            // Disposing the command also frees its result's images and regions, so any other
            // reference to that ResultInfo can no longer be used for them.
            result?.Dispose();
            // Nulling the field makes a second Dispose a no-op.
            result = null;
        }
    }

    /// <summary>
    /// 检测结果
    /// </summary>
    public class ResultInfo : IDisposable
    {
        public List<string> ImgFiles;
        /// <summary>
        /// 各通道原图，下标为通道序号
        /// </summary>
        public List<HImage> Imgs;
        /// <summary>
        /// 各通道的颜色空间图：原图、灰度、R、G、B、H、S、V（灰度图只有原图一项）
        /// </summary>
        public List<List<HImage>> SpaceImgs;
        /// <summary>
        /// 按行排列的晶粒，键从1开始
        /// </summary>
        public Dictionary<int, SmallInfoMap> SmallsByRow;
        /// <summary>
        /// AI 检出区域
        /// </summary>
        public List<HRegion> AIDetects;
        public int BigIndex;
        public InspectPos Pos;
        public bool needShow;
        public string WaferTitle;
        public bool IsCenter;
        public string CmdIndex;
        /// <summary>
        /// 处理耗时与定位耗时，毫秒
        /// </summary>
        public long ProcTime;
        public long FindTime;

        public void Dispose()
        {
            // Null entries are skipped. Each list is set to null after disposal, so calling
            // Dispose twice does not free an object twice.
            Imgs?.ForEach(i => i?.Dispose());
            Imgs = null;
            SpaceImgs?.ForEach(l => l?.ForEach(i => i?.Dispose()));
            SpaceImgs = null;
            if (SmallsByRow != null)
            {
                foreach (var map in SmallsByRow.Values)
                {
                    // Each row map frees the rectangles of its own parts.
                    map?.Dispose();
                }
                SmallsByRow = null;
            }
            AIDetects?.ForEach(r => r?.Dispose());
            AIDetects = null;
        }
    }

    /// <summary>
    /// 一行晶粒
    /// </summary>
    public class SmallInfoMap : IDisposable
    {
        public List<SmallInfo> SmallInfos = new List<SmallInfo>();

        public void Dispose()
        {
            // Clearing the list after disposal leaves nothing to free on a second call.
            SmallInfos.ForEach(s => s.Dispose());
            SmallInfos.Clear();
        }
    }

    /// <summary>
    /// 单颗晶粒的检测结果
    /// </summary>
    public class SmallInfo : IDisposable
    {
        /// <summary>
        /// 晶粒所在的截图矩形
        /// </summary>
        public HRegion Rect;
        public double Row;
        public double Column;
        public int defectID;
        public string defectData = "";
        public List<FlawInfo> Flaws = new List<FlawInfo>();
        /// <summary>
        /// [通道][区域][缺陷类型]，false 为该项检测未通过
        /// </summary>
        public List<List<List<bool>>> RegionResult = new List<List<List<bool>>>();

        public void Dispose()
        {
            // Only Rect is a Halcon object here; Flaws and RegionResult are plain managed data and
            // need no release.
            Rect?.Dispose();
            Rect = null;
        }
    }

    /// <summary>
    /// 瑕疵；通道号从1开始
    /// </summary>
    public class FlawInfo
    {
        public int imgChannel;
        public int defectID;
        public int regionID;
        public int defectIndex;
        public string desc = "";
    }

    /// <summary>
    /// 缺陷表中一个区域的各类缺陷计数
    /// </summary>
    public class RegionDispInfo
    {
        public string Name = "";
        public List<int> DefectCounts = new List<int>();
    }
}

namespace Brivono.Algorithm.PCB
{
    /// <summary>
    /// 激光点：标号、图像匹配位置与物理坐标
    /// </summary>
    public class LaserPoint
    {
        public int LabelX;
        public int LabelY;
        public double MatchRow;
        public double MatchColumn;
        public double PhysicRow;
        public double PhysicColumn;
        public bool IsFound;
    }
}
