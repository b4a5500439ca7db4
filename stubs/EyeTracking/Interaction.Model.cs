// Stand-in for the eye tracking engine's state values.
namespace Tobii.Interaction.Model
{
    public enum TrackedEyes
    {
        LeftEye,
        RightEye,
        BothEyes
    }

    public enum EyeTrackingDeviceStatus
    {
        Tracking,
        ConfigurationRequired
    }
}
