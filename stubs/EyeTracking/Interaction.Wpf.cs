// Stand-in for the eye tracking engine's WPF agent, and for the eye tracker, which can't be had:
// over any window of the program, the mouse stands for the gaze and for the head.
using System;
using System.Windows;
using System.Windows.Input;
using Tobii.EyeX.Common.Utils;

namespace Tobii.Interaction.Wpf
{
    public class WpfInteractorAgent : IDisposable
    {
        private const double EyeOffset = 0.05;
        private const double DistanceStepPerNotch = 50;
        private readonly EngineStreams _streams;
        private double _distance = 600;
        private bool _disposed;

        internal WpfInteractorAgent(EngineStreams streams)
        {
            _streams = streams;
            EventManager.RegisterClassHandler(typeof(Window), UIElement.MouseMoveEvent, new MouseEventHandler(OnMouseMove), true);
            EventManager.RegisterClassHandler(typeof(Window), UIElement.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel), true);
            EventManager.RegisterClassHandler(typeof(Window), UIElement.MouseLeaveEvent, new MouseEventHandler(OnMouseLeave), true);
        }

        /// <summary>
        /// Reports the gaze at the cursor, and both eyes beside it at the current distance.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_disposed)
            {
                return;
            }
            var window = (Window) sender;
            var pixels = window.PointToScreen(e.GetPosition(window));
            _streams.Publish(new GazePointData(pixels.X, pixels.Y));

            var position = ScreenManager.PixelsToDiu(window, pixels);
            var x = position.X / SystemParameters.PrimaryScreenWidth;
            var y = position.Y / SystemParameters.PrimaryScreenHeight;
            _streams.Publish(new EyePositionData(
                new EyePosition(new Point(x - EyeOffset, y), _distance),
                new EyePosition(new Point(x + EyeOffset, y), _distance)));
        }

        /// <summary>
        /// Turning the wheel away from the user brings the head nearer.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            _distance -= DistanceStepPerNotch * e.Delta / Mouse.MouseWheelDeltaForOneLine;
            OnMouseMove(sender, e);
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (!_disposed)
            {
                _streams.Publish(new EyePositionData(null, null));
            }
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    public static class HostExtensions
    {
        public static WpfInteractorAgent InitializeWpfAgent(this Host host)
        {
            var agent = new WpfInteractorAgent(host.Streams);
            host.AddInteractorAgent(agent);
            return agent;
        }
    }
}
