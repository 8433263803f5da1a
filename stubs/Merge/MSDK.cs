// Stand-in for the Merge VR headset SDK (Merge.MSDK): whether the headset SDK is in VR mode, set by the host.
namespace Merge
{
    public static class MSDK
    {
        public static bool VRMode { get; set; }

        // Host: back to not in VR mode.
        public static void ResetForHost()
        {
            VRMode = false;
        }
    }
}
