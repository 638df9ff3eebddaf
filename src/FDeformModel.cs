/*
 * Deform-template viewer whose caption uses 形变模板 and the station number in PosIndex.
 */
namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 形变模板：显示当前工位、通道、区域的截图
    /// </summary>
    public class FDeformModel : FModelView
    {
        public int PosIndex { get; set; } = 1;
        protected override string Title => "形变模板";
        protected override int Pos => PosIndex;
    }
}
