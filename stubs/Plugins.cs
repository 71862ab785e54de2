// 替身：Vuforia 的 AR 相机跟踪（设备）与 Unity 标准资源的相机运动模糊（渲染特效），只有 enabled 开关。
namespace Vuforia
{
    public class VuforiaBehaviour : UnityEngine.MonoBehaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
    public class CameraMotionBlur : UnityEngine.MonoBehaviour { }
}
