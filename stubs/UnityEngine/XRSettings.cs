// Stand-in for Unity's XR settings: whether a headset is in use.
namespace UnityEngine.XR;

public static class XRSettings
{
    public static bool isDeviceActive { get; set; }
}
