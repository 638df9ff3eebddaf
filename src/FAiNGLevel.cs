/*
 * Edits each defect class's AiLevel through the shared level table in FDefectLevelBase, using
 * these two overrides.
 */
using Brivono.Algorithm.Comm;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// AI缺陷等级（AiLevel）
    /// </summary>
    public class FAiNGLevel : FDefectLevelBase
    {
        public FAiNGLevel() : base("AI缺陷等级设置", "AI等级") { }

        protected override int GetLevel(DefectInfo defect) => defect.AiLevel;

        protected override void SetLevel(DefectInfo defect, int level) => defect.AiLevel = level;
    }
}
