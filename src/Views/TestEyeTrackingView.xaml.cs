/*
 * Draws a full-screen gaze trace. Each lightly filtered gaze sample moves a semi-transparent
 * circle toward the gaze point; the circle fades in when samples arrive and fades out when they
 * stop. Drawing work is queued on the dispatcher. On every sample a throttled invoker is reset and
 * then triggered with TraceFadeOut and 100 ms. The circle and its storyboards are built on Loaded,
 * and samples that arrive earlier are ignored. Key presses go to the view model, and closing the
 * window disposes the subscription and invoker, then shuts the application down.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Tobii.EyeX.Interaction.TestEyeTracking.ViewModels;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Tobii.EyeX.Common;
using Tobii.EyeX.Common.Extensions;
using Tobii.EyeX.Common.Utils;
using Tobii.EyeX.Interaction.Core.Gaze;
using Tobii.EyeX.Interaction.Core.Utils;
using Tobii.EyeX.Interaction.UI.Common.Controls;
using Tobii.Interaction;

namespace Tobii.EyeX.Interaction.TestEyeTracking.Views
{
    public partial class TestEyeTrackingView : EyeTrackedWindow
    {
        /// <summary>
        /// Handle for the gaze subscription; it is disposed in OnClosing.
        /// </summary>
        private readonly IDisposable _lightlyFiltered;
        private Ellipse _ellipse;
        /// <summary>
        /// Smoothed centre of the trace in window units; it starts at (0,0), so the first samples
        /// pull the circle in from the top-left corner.
        /// </summary>
        private Point _currentPoint;
        private readonly ThrottledInvoker _lostGazeInvoker;
        private Storyboard _fadeOutStoryboard;
        private Storyboard _fadeInStoryboard;
        /// <summary>
        /// True while the trace is shown or fading in; only read and written inside dispatcher
        /// work.
        /// </summary>
        private bool _traceVisible;

        public TestEyeTrackingView()
        {
            // The parameterless constructor is only for the designer; at run time it throws.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                // ReSharper disable once ExceptionNotDocumentedOptional
                throw new Exception("You were trying to invoke a design time constructor during execution.");
            }
        }

        public TestEyeTrackingView(IGazeManager gazeManager, IEyeTrackingScreenProvider eyeTrackingScreenProvider )
            : base(eyeTrackingScreenProvider)
        {
            InitializeComponent();
            // The cast assumes DataContext is a TestEyeTrackingViewModel.
            PreviewKeyDown += (sender, e) => ((TestEyeTrackingViewModel) DataContext).KeyDown(e);
            PreviewKeyUp += (sender, e) => ((TestEyeTrackingViewModel) DataContext).KeyUp(e);
            _lostGazeInvoker = new ThrottledInvoker();
            _lightlyFiltered = gazeManager.SubscribeToLightlyFiltered(OnNewGazeData);
            IsFullScreen = true;
            Loaded += TestEyeTrackingView_Loaded;
        }

        private void TestEyeTrackingView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself so the circle is built only once.
            Loaded -= TestEyeTrackingView_Loaded;

            // The resource brush is cloned so that setting opacity here leaves the shared resource
            // unchanged.
            var tobiiWhiteBrush = ((Brush)FindResource("TobiiAccentBrush")).Clone();
            tobiiWhiteBrush.Opacity = 0.75;
            // Starts invisible; the fade-in animates Opacity to 1, and with the brush at 0.75 the
            // circle shows at 75 percent.
            _ellipse = new Ellipse
            {
                Width = 100,
                Height = 100,
                Stretch = Stretch.UniformToFill,
                Fill = tobiiWhiteBrush,
                Opacity = 0
            };
            GazeTraceCanvas.Children.Add(_ellipse);
            _currentPoint = new Point(0, 0);
            _traceVisible = false;
            AddFadeOutStoryboard(_ellipse);
            AddFadeInStoryboard(_ellipse);
        }

        private void OnNewGazeData(StreamData<GazePointData> gazeSample)
        {
            // Raw screen-pixel coordinates; MoveTrace converts them to window units.
            var newPoint = new Point(gazeSample.Data.X, gazeSample.Data.Y);
            
            _lostGazeInvoker.Reset();

            Dispatcher.BeginInvoke(
                (Action)(() => 
                { 
                    // Before the window has loaded there is no trace to show.
                    if (_ellipse == null)
                    {
                        return;
                    }
                    if (!_traceVisible)
                    {
                        TraceFadeIn();
                    }
                    MoveTrace(newPoint);
                })
            );            
            
            // Consider gaze lost if there are no samples in 100 ms
            _lostGazeInvoker.Trigger(TraceFadeOut, 100);
        }

        private void MoveTrace(Point newPoint)
        {                        
            // Get gaze position within the window
            var logicalWindowPosition = ScreenManager.PixelsToDiu(this, newPoint);
            // Subtracting Left and Top makes the point relative to the window's top-left corner.
            logicalWindowPosition = new Point(logicalWindowPosition.X - Left, logicalWindowPosition.Y - Top);

            // Filter gaze position
            const double alpha = 0.15;
            // Exponential smoothing: each sample moves the trace 15 percent of the way toward the
            // gaze. Example: current X 0 and gaze X 1000 give 150; the same gaze again gives
            // 0.15*1000 + 0.85*150 = 277.5.
            _currentPoint = new Point(alpha * logicalWindowPosition.X + (1 - alpha) * _currentPoint.X,
                alpha * logicalWindowPosition.Y + (1 - alpha) * _currentPoint.Y);

            // Move trace (using Canvas.SetTop and Canvas.SetLeft rather than Margin since those are animatable of either doubles or points
            Canvas.SetTop(_ellipse, _currentPoint.Y - _ellipse.Height / 2);
            // Subtracting half of the 100-unit size centres the circle on the point, so a centre X
            // of 277.5 puts Left at 227.5.
            Canvas.SetLeft(_ellipse, _currentPoint.X - _ellipse.Width / 2);
        }

        private void TraceFadeOut()
        {
            // Queued so the storyboard and flag are touched on the UI thread. The null check
            // covers a timeout that fires before Loaded has built the storyboard.
            Dispatcher.BeginInvoke((Action)(() => 
            {
                _fadeOutStoryboard?.Begin();
                // Clearing the flag lets the next sample start a fade-in again.
                _traceVisible = false;
            }));
        }

        private void TraceFadeIn()
        {
            // Runs on the UI thread; set at once so samples already queued do not begin it again.
            _traceVisible = true;
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // No null check is needed, because TraceFadeIn is only reached once the ellipse
                // exists, and both storyboards are created along with it.
                _fadeInStoryboard.Begin();
            }));
        }

        private void AddFadeOutStoryboard(Ellipse ellipse)
        {
            // Opacity goes from 1 to 0 over 0.2 s. Because the animation starts from 1, a trace
            // caught mid fade-in jumps to full before it fades.
            var animation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(.2)));
            _fadeOutStoryboard = new Storyboard();
            _fadeOutStoryboard.Children.Add(animation);
            Storyboard.SetTarget(animation, ellipse);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
        }

        private void AddFadeInStoryboard(Ellipse ellipse)
        {
            // Mirror of the fade-out: 0 to 1 over 0.2 s.
            var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(.2)));
            _fadeInStoryboard = new Storyboard();
            _fadeInStoryboard.Children.Add(animation);
            Storyboard.SetTarget(animation, ellipse);
            Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Releases the gaze subscription and the lost-gaze invoker before the window closes.
            _lightlyFiltered?.Dispose();
            _lostGazeInvoker.Dispose();
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Closing this window ends the whole application.
            Application.Current.Shutdown();
        }
    }
}
