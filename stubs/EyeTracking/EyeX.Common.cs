// Stand-in for the engine client library's screen lookup: the eye-tracking screen is the
// primary screen.
using System.Windows;

namespace Tobii.EyeX.Common
{
    public interface IEyeTrackingScreenProvider
    {
        /// <summary>
        /// Bounds of the screen that the eye tracker is mounted on, in device-independent units.
        /// </summary>
        Rect EyeTrackingScreenBounds { get; }
    }

    public class EyeTrackingScreenProvider : IEyeTrackingScreenProvider
    {
        public Rect EyeTrackingScreenBounds
        {
            get
            {
                return new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
            }
        }
    }
}
