// Engine client library part, written for the program: the eye position stream, and what the
// eye position box shows of it.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Tobii.Interaction;

namespace Tobii.EyeX.Interaction.Core.EyePositioning
{
    public interface IEyePositionProvider
    {
        /// <summary>
        /// Hands each eye position sample to the handler until the returned subscription is
        /// disposed; never from inside this call.
        /// </summary>
        IDisposable Subscribe(Action<StreamData<EyePositionData>> handler);
    }

    public interface IEyesPositioningParametersCalculator
    {
        Point? LeftEyePosition { get; }
        Point? RightEyePosition { get; }
        double Distance { get; }
        int EyeSize { get; }

        void ReceiveGazeData(EyePositionData data);
    }

    public class EyesPositioningParametersCalculator : IEyesPositioningParametersCalculator
    {
        private const double ReferenceDistance = 600;
        private const double ReferenceEyeSize = 20;
        private const double MinimumGoodDistance = 450;
        private const double MaximumGoodDistance = 750;

        /// <summary>
        /// Normalized position of the left eye; null when the latest sample lacks it.
        /// </summary>
        public Point? LeftEyePosition { get; private set; }

        /// <summary>
        /// Normalized position of the right eye; null when the latest sample lacks it.
        /// </summary>
        public Point? RightEyePosition { get; private set; }

        /// <summary>
        /// Mean distance in mm of the eyes found.
        /// </summary>
        public double Distance { get; private set; }

        /// <summary>
        /// Size of an eye mark, inversely proportional to the distance.
        /// </summary>
        public int EyeSize { get; private set; }

        public void ReceiveGazeData(EyePositionData data)
        {
            LeftEyePosition = data.LeftEye?.Normalized;
            RightEyePosition = data.RightEye?.Normalized;

            var eyesFound = new[] { data.LeftEye, data.RightEye }.Where(eye => eye != null).ToList();
            if (eyesFound.Any())
            {
                Distance = eyesFound.Average(eye => eye.Distance);
                EyeSize = (int) Math.Round(ReferenceEyeSize * ReferenceDistance / Distance);
            }
        }

        /// <summary>
        /// Green within the good distance range, red outside it.
        /// </summary>
        public static Color EyeSizeToEyeColor(double distance)
        {
            return distance >= MinimumGoodDistance && distance <= MaximumGoodDistance ? Colors.Green : Colors.Red;
        }
    }
}
