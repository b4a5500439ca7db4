// Stand-in for the engine client library's state observers of the current profile and the eye
// tracker.
using Tobii.EyeX.Interaction.Core.EngineStates;
using Tobii.Interaction.Framework;
using Tobii.Interaction.Model;

namespace Tobii.EyeX.Interaction.Foundation.States
{
    public interface ICurrentProfileTrackedEyesObserver : IEngineStateObserver<TrackedEyes>
    {
    }

    public class CurrentProfileTrackedEyesObserver : EngineStateObserver<TrackedEyes>, ICurrentProfileTrackedEyesObserver
    {
        public CurrentProfileTrackedEyesObserver(Context context)
            : base(context, "eyeTracking.currentprofile.trackedeyes")
        {
        }
    }

    public interface IEyeTrackerInfoGenerationObserver : IEngineStateObserver<string>
    {
    }

    public class EyeTrackerInfoGenerationObserver : EngineStateObserver<string>, IEyeTrackerInfoGenerationObserver
    {
        public EyeTrackerInfoGenerationObserver(Context context)
            : base(context, "eyeTracking.eyetracker.generation")
        {
        }
    }
}
