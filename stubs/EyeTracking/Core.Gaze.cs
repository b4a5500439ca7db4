// Stand-in for the engine client library's gaze stream.
using System;
using Tobii.Interaction;

namespace Tobii.EyeX.Interaction.Core.Gaze
{
    public interface IGazeManager
    {
        /// <summary>
        /// Hands each gaze point to the handler until the returned subscription is disposed.
        /// </summary>
        IDisposable SubscribeToLightlyFiltered(Action<StreamData<GazePointData>> handler);
    }
}
