using System.Windows;

namespace Tobii.EyeX.Interaction.TestEyeTracking.Controls
{
    /// <summary>
    /// A <see cref="T:System.Windows.Controls.ContentControl"/> representing a page that should fill the entire window.
    /// </summary>
    public class FullscreenEyeXPage : FullscreenPatternBackgroundPage
    {
        /// <summary>
        /// Makes WPF look up the style keyed by this type instead of inheriting the base page's
        /// default style.
        /// </summary>
        static FullscreenEyeXPage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FullscreenEyeXPage), new FrameworkPropertyMetadata(typeof(FullscreenEyeXPage)));
        }
    }
}
