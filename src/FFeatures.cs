using Sunny.UI;

namespace Brivono.Algorithm.SolidWelding.UI
{
    /// <summary>
    /// 案例信息弹出框：FormMarkRender 只声明了此类型的字段，未使用
    /// </summary>
    public class FFeatures : UIForm
    {
    }
}
