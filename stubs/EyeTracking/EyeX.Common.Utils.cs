// Engine client library helper, written for the program: converts screen pixels.
using System.Windows;
using System.Windows.Media;

namespace Tobii.EyeX.Common.Utils
{
    public static class ScreenManager
    {
        /// <summary>
        /// Converts a point in screen pixels to the device-independent units of the visual.
        /// </summary>
        public static Point PixelsToDiu(Visual visual, Point point)
        {
            return PresentationSource.FromVisual(visual).CompositionTarget.TransformFromDevice.Transform(point);
        }
    }
}
