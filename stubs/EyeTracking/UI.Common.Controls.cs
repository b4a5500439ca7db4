// Stand-in for the engine UI library's window: dark with light text, and able to cover the
// eye-tracking screen.
using System.Windows;
using System.Windows.Media;
using Tobii.EyeX.Common;

namespace Tobii.EyeX.Interaction.UI.Common.Controls
{
    public class EyeTrackedWindow : Window
    {
        private readonly IEyeTrackingScreenProvider _eyeTrackingScreenProvider;
        private bool _isFullScreen;

        public EyeTrackedWindow()
        {
            Background = Brushes.Black;
            Foreground = Brushes.White;
        }

        public EyeTrackedWindow(IEyeTrackingScreenProvider eyeTrackingScreenProvider)
            : this()
        {
            _eyeTrackingScreenProvider = eyeTrackingScreenProvider;
        }

        /// <summary>
        /// Setting it makes the window borderless and lays it over the eye-tracking screen.
        /// </summary>
        public bool IsFullScreen
        {
            get
            {
                return _isFullScreen;
            }
            set
            {
                _isFullScreen = value;
                if (value)
                {
                    var bounds = _eyeTrackingScreenProvider.EyeTrackingScreenBounds;
                    WindowStyle = WindowStyle.None;
                    ResizeMode = ResizeMode.NoResize;
                    Left = bounds.Left;
                    Top = bounds.Top;
                    Width = bounds.Width;
                    Height = bounds.Height;
                }
            }
        }
    }
}
