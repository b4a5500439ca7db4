// Stand-in for the eye tracking engine's host and data streams, which a device's server behind
// them would feed: here the WPF agent feeds them from the mouse.
using System;
using System.Collections.Generic;
using System.Windows;
using Tobii.Common.Logging;
using Tobii.EyeX.Interaction.Core.EyePositioning;
using Tobii.EyeX.Interaction.Core.Gaze;
using Tobii.Interaction.Framework;

namespace Tobii.Interaction
{
    public class Host : IDisposable
    {
        private readonly List<IDisposable> _interactorAgents = new List<IDisposable>();

        public Host(string applicationId)
        {
            this.LogInfo("Host created for application " + applicationId);
        }

        public Context Context { get; } = new Context();

        internal EngineStreams Streams { get; } = new EngineStreams();

        public void EnableConnection()
        {
            Context.Connect();
        }

        internal void AddInteractorAgent(IDisposable agent)
        {
            _interactorAgents.Add(agent);
        }

        public void RemoveInteractorAgent(IDisposable agent)
        {
            _interactorAgents.Remove(agent);
        }

        public void Dispose()
        {
            _interactorAgents.ForEach(agent => agent.Dispose());
            _interactorAgents.Clear();
        }
    }

    public class StreamData<T>
    {
        public StreamData(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }

    /// <summary>
    /// A gaze point on the screen, in pixels.
    /// </summary>
    public struct GazePointData
    {
        public GazePointData(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
    }

    /// <summary>
    /// Where one eye is: its position as a fraction of the screen and its distance in mm.
    /// </summary>
    public class EyePosition
    {
        public EyePosition(Point normalized, double distance)
        {
            Normalized = normalized;
            Distance = distance;
        }

        public Point Normalized { get; private set; }
        public double Distance { get; private set; }
    }

    /// <summary>
    /// One eye position sample; an eye that was not found is null.
    /// </summary>
    public class EyePositionData
    {
        public EyePositionData(EyePosition leftEye, EyePosition rightEye)
        {
            LeftEye = leftEye;
            RightEye = rightEye;
        }

        public EyePosition LeftEye { get; private set; }
        public EyePosition RightEye { get; private set; }
    }

    internal class EngineStreams : IGazeManager, IEyePositionProvider
    {
        private event Action<StreamData<GazePointData>> GazePoints;
        private event Action<StreamData<EyePositionData>> EyePositions;

        public IDisposable SubscribeToLightlyFiltered(Action<StreamData<GazePointData>> handler)
        {
            GazePoints += handler;
            return new Subscription(() => GazePoints -= handler);
        }

        public IDisposable Subscribe(Action<StreamData<EyePositionData>> handler)
        {
            EyePositions += handler;
            return new Subscription(() => EyePositions -= handler);
        }

        public void Publish(GazePointData data)
        {
            GazePoints?.Invoke(new StreamData<GazePointData>(data));
        }

        public void Publish(EyePositionData data)
        {
            EyePositions?.Invoke(new StreamData<EyePositionData>(data));
        }

        private class Subscription : IDisposable
        {
            private readonly Action _end;

            public Subscription(Action end)
            {
                _end = end;
            }

            public void Dispose()
            {
                _end();
            }
        }
    }
}
