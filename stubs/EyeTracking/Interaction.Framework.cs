// Stand-in for the eye tracking engine, a device's server that can't be had: it keeps the engine
// states in memory, loaded from engine-states.txt beside the program when it connects, and logs
// the actions it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Tobii.Common.Logging;
using Tobii.Interaction.Client;

namespace Tobii.Interaction.Framework
{
    public enum ActionType
    {
        Activate,
        ActivationModeOn,
        ActivationModeOff
    }

    public interface IContext
    {
        ConnectionState ConnectionState { get; }

        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        Task SetStateAsync(string statePath, object value);

        ActionCommand CreateActionCommand(ActionType actionType);
    }

    public class Context : IContext
    {
        private const string StatesFileName = "engine-states.txt";
        private readonly Dictionary<string, string> _states = new Dictionary<string, string>();

        internal Context()
        {
        }

        public ConnectionState ConnectionState { get; private set; }

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Raised with the path of a state whose value changed.
        /// </summary>
        internal event Action<string> StateChanged;

        internal void Connect()
        {
            foreach (var line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StatesFileName)))
            {
                var separator = line.IndexOf('=');
                if (!line.TrimStart().StartsWith("#") && separator > 0)
                {
                    _states[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
            ConnectionState = ConnectionState.Connected;
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState));
        }

        internal bool TryGetState(string statePath, out string value)
        {
            return _states.TryGetValue(statePath, out value);
        }

        public Task SetStateAsync(string statePath, object value)
        {
            string oldValue;
            var newValue = value.ToString();
            if (!_states.TryGetValue(statePath, out oldValue) || oldValue != newValue)
            {
                _states[statePath] = newValue;
                StateChanged?.Invoke(statePath);
            }
            return Task.CompletedTask;
        }

        public ActionCommand CreateActionCommand(ActionType actionType)
        {
            return new ActionCommand(() => this.LogInfo("Action received: " + actionType));
        }
    }

    public class ActionCommand
    {
        private readonly Action _execute;

        internal ActionCommand(Action execute)
        {
            _execute = execute;
        }

        public Task ExecuteAsync()
        {
            _execute();
            return Task.CompletedTask;
        }
    }
}
