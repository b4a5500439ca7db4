// Stand-in for the eye tracking engine's connection states.
using System;

namespace Tobii.Interaction.Client
{
    public enum ConnectionState
    {
        Disconnected,
        Connected
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState state)
        {
            State = state;
        }

        public ConnectionState State { get; private set; }
    }
}
