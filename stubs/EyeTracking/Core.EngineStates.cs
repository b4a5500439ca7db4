// Stand-in for the engine client library's state observers: each reads one state of the stand-in
// engine by its path.
using System;
using Tobii.Interaction.Framework;
using Tobii.Interaction.Model;

namespace Tobii.EyeX.Interaction.Core.EngineStates
{
    /// <summary>
    /// An engine state's value; the default is an invalid state.
    /// </summary>
    public struct EngineStateValue<T>
    {
        public EngineStateValue(T value)
        {
            Value = value;
            IsValid = true;
        }

        public T Value { get; private set; }
        public bool IsValid { get; private set; }

        public T GetValueOrDefault(T defaultValue)
        {
            return IsValid ? Value : defaultValue;
        }
    }

    public interface IEngineStateObserver<T>
    {
        EngineStateValue<T> CurrentValue { get; }

        event EventHandler<EngineStateValue<T>> Changed;

        T GetValueOrDefault(T defaultValue);
    }

    public class EngineStateObserver<T> : IEngineStateObserver<T>
    {
        private readonly Context _context;
        private readonly string _statePath;

        public EngineStateObserver(Context context, string statePath)
        {
            _context = context;
            _statePath = statePath;
            _context.StateChanged += path =>
            {
                if (path == _statePath)
                {
                    Changed?.Invoke(this, CurrentValue);
                }
            };
        }

        public event EventHandler<EngineStateValue<T>> Changed;

        /// <summary>
        /// The state's text converted to T; invalid where the engine lacks the state.
        /// </summary>
        public EngineStateValue<T> CurrentValue
        {
            get
            {
                string text;
                if (!_context.TryGetState(_statePath, out text))
                {
                    return new EngineStateValue<T>();
                }
                var value = typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T));
                return new EngineStateValue<T>((T) value);
            }
        }

        public T GetValueOrDefault(T defaultValue)
        {
            return CurrentValue.GetValueOrDefault(defaultValue);
        }
    }

    public interface IProfileNameStateObserver : IEngineStateObserver<string>
    {
    }

    public class ProfileNameStateObserver : EngineStateObserver<string>, IProfileNameStateObserver
    {
        public ProfileNameStateObserver(Context context)
            : base(context, "eyeTracking.currentprofile.name")
        {
        }
    }

    public interface IEyeTrackingDeviceStatusObserver : IEngineStateObserver<EyeTrackingDeviceStatus>
    {
    }

    public class EyeTrackingDeviceStatusObserver : EngineStateObserver<EyeTrackingDeviceStatus>, IEyeTrackingDeviceStatusObserver
    {
        public EyeTrackingDeviceStatusObserver(Context context)
            : base(context, "eyeTracking.devicestatus")
        {
        }
    }
}
