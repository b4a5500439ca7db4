using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Tobii.EyeX.Interaction.TestEyeTracking.Controls
{
    /// <summary>
    /// A <see cref="T:System.Windows.Controls.Control"/> representing a page that should fill the entire window.
    /// </summary>
    /// <remarks>
    /// Adds a default header and a dotted background to the control <see cref="T:System.Windows.Controls.ContentControl"/>.
    /// </remarks>
    public abstract class FullscreenPatternBackgroundPage : ContentControl
    {
        /// <summary>
        /// The dot background opacity dependency property.
        /// </summary>
        public static readonly DependencyProperty DottedBackgroundOpacityProperty = DependencyProperty.Register("DottedBackgroundOpacity", typeof(double), typeof(FullscreenPatternBackgroundPage), new PropertyMetadata(1.0));
        /// <summary>
        /// The header background dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(FullscreenPatternBackgroundPage), new PropertyMetadata(null));
        /// <summary>
        /// The header logo dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderLogoProperty = DependencyProperty.Register("HeaderLogo", typeof(UIElement), typeof(FullscreenPatternBackgroundPage), new PropertyMetadata(null));
        /// <summary>
        /// The header height dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register("HeaderHeight", typeof(double), typeof(FullscreenPatternBackgroundPage), new PropertyMetadata(0.0));

        /// <summary>
        /// Gets or sets the opacity of the dotted background. This is a dependency property.
        /// </summary>
        public double DottedBackgroundOpacity
        {
            get
            {
                // These properties only store values; the default template decides how they are
                // drawn.
                return (double) GetValue(DottedBackgroundOpacityProperty);
            }
            set
            {
                SetValue(DottedBackgroundOpacityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the header background. This is a dependency property.
        /// </summary>
        public Brush HeaderBackground
        {
            get
            {
                return (Brush) GetValue(HeaderBackgroundProperty);
            }
            set
            {
                SetValue(HeaderBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the header logo to display on the header. This is a dependency property.
        /// </summary>
        public UIElement HeaderLogo
        {
            get
            {
                return (UIElement) GetValue(HeaderLogoProperty);
            }
            set
            {
                SetValue(HeaderLogoProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the header height. This is a dependency property.
        /// </summary>
        public double HeaderHeight
        {
            get
            {
                return (double) GetValue(HeaderHeightProperty);
            }
            set
            {
                SetValue(HeaderHeightProperty, value);
            }
        }

        /// <summary>
        /// Makes WPF look up the default template keyed by this type, which must supply the header
        /// and the dotted background.
        /// </summary>
        static FullscreenPatternBackgroundPage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FullscreenPatternBackgroundPage), new FrameworkPropertyMetadata(typeof(FullscreenPatternBackgroundPage)));
        }
    }
}
