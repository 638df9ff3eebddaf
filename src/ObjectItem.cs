/*
 * Plain data holders for items shown in a display window. TextItem carries a message with its
 * position and color. ObjectItem holds either a HALCON HObject with drawing settings, or a
 * positioned text message, depending on which constructor builds it.
 */
using HalconDotNet;

namespace Brivono.Algorithm.SolidWelding.UI
{
    public class TextItem
    {
        public int Row;
        public int Col;
        public string Color;
        public string Msg;

        /// <summary>
        /// Color defaults to "yellow" here, unlike ObjectItem, whose constructors default to
        /// "blue".
        /// </summary>
        public TextItem(int row, int col, string msg, string color = "yellow")
        {
            Row = row;
            Col = col;
            Msg = msg;
            Color = color;
        }
    }

    /// <summary>
    /// 窗口对象
    /// </summary>
    public class ObjectItem
    {
        public int Row { get; set; }
        public int Column { get; set; }
        /// <summary>
        /// Neither constructor sets Description, so it stays empty unless assigned afterwards.
        /// </summary>
        public string Description { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public HObject Object;
        public string Color;
        public string Draw;
        public bool IsDot;

        /// <summary>HObject对象封装为ObjectItem对象</summary>
        /// <param name="hobj">HObject对象</param>
        /// <param name="color">blue、yellow、red、green、cyan</param>
        /// <param name="draw">margin或者fill,边缘或者区域填充</param>
        /// <param name="isDot">True绘制点,False绘制区域</param>
        public ObjectItem(HObject hobj, string color = "blue", string draw = "margin", bool isDot = false)
        {
            Object = hobj;
            Color = color;
            Draw = draw;
            IsDot = isDot;
        }

        /// <summary>
        /// A text-only item: Object and Draw stay null and IsDot stays false, so callers can tell
        /// the two kinds apart by whether Object is null.
        /// </summary>
        public ObjectItem(string message, int row, int column, string color = "blue")
        {
            Message = message;
            Row = row;
            Column = column;
            Color = color;
        }
    }

}
