/*
 * Shows live eye positions and profile details for an eye-tracking test screen and turns
 * Return/Space key presses into activation commands. Eye position samples go into the positioning
 * calculator, and RefreshEyes copies its results into bindable properties. Engine state observers
 * (profile name, tracked eyes, device status, tracker generation) push changes in through event
 * handlers that ignore invalid values. The constructor subscribes to everything, and
 * OnDeactivateAsync releases the stream and handlers, using the same lock as RefreshEyes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Caliburn.Micro;
using Tobii.Common.Logging;
using Tobii.EyeX.Interaction.Core;
using Tobii.EyeX.Interaction.Core.EngineStates;
using Tobii.EyeX.Interaction.Core.EyePositioning;
using Tobii.EyeX.Interaction.Core.Gaze;
using Tobii.EyeX.Interaction.Foundation.Applications;
using Tobii.EyeX.Interaction.Foundation.States;
using Tobii.Interaction;
using Tobii.Interaction.Framework;
using Tobii.Interaction.Model;

namespace Tobii.EyeX.Interaction.TestEyeTracking.ViewModels
{
    /// <summary>
    /// ViewModel for the eye tracking test view.
    /// </summary>
    public class TestEyeTrackingViewModel : Screen
    {
        private readonly IContext _context;
        private readonly IConfigurationFlowLauncher _configurationFlowLauncher;
        private readonly IProfileNameStateObserver _profileNameStateObserver;
        private readonly ICurrentProfileTrackedEyesObserver _currentProfileTrackedEyesObserver;
        private readonly IEyesPositioningParametersCalculator _eyesPositioningParametersCalculator;
        private readonly IEyeTrackingDeviceStatusObserver _eyeTrackingDeviceStatusObserver;
        private readonly IEyeTrackerInfoGenerationObserver _eyeTrackerInfoGenerationObserver;
        /// <summary>
        /// Subscription to eye position data; data may arrive before it is assigned.
        /// </summary>
        private readonly IDisposable _eyePositionStream;
        /// <summary>
        /// Lock shared by RefreshEyes and OnDeactivate; it exists before any data can arrive.
        /// </summary>
        private readonly object _eyePositionStreamLock = new object();
        /// <summary>
        /// Last valid tracker generation string; it is empty when the state has no value at
        /// construction, and it only feeds IsCalibrateAllowed.
        /// </summary>
        private string _eyeTrackerGeneration;
        /// <summary>
        /// Tracks whether ActivationModeOn has been sent without a matching ActivationModeOff, so
        /// that each command is sent at most once per press.
        /// </summary>
        private bool _activationModeOn;
        private readonly object _activationModeOnLock = new object();

        /// <summary>
        /// Scale factors that turn the calculator's normalized eye coordinates into pixel positions
        /// inside the eye position view.
        /// </summary>
        public int EyePosViewWidth { get; } = 200;
        public int EyePosViewHeight { get; } = 80;

        /// <summary>
        /// Backing field compared by the CurrentTrackedEye setter; it starts at the enum's default
        /// value.
        /// </summary>
        private TrackedEyes _currentTrackedEye;

        public TestEyeTrackingViewModel(IContext context,
            IConfigurationFlowLauncher configurationFlowLauncher,
            IProfileNameStateObserver profileNameStateObserver,
            ICurrentProfileTrackedEyesObserver currentProfileTrackedEyesObserver,
            IEyesPositioningParametersCalculator eyesPositioningParametersCalculator,
            IEyePositionProvider eyePositionProvider,
            IEyeTrackingDeviceStatusObserver eyeTrackingDeviceStatusObserver,
            IEyeTrackerInfoGenerationObserver eyeTrackerInfoGenerationObserver)
        {
            _context = context;
            _configurationFlowLauncher = configurationFlowLauncher;
            _profileNameStateObserver = profileNameStateObserver;
            _currentProfileTrackedEyesObserver = currentProfileTrackedEyesObserver;
            _eyesPositioningParametersCalculator = eyesPositioningParametersCalculator;
            _eyeTrackingDeviceStatusObserver = eyeTrackingDeviceStatusObserver;
            // Status changes only affect CanImproveCalibrationButton, so the handler just raises
            // that notification.
            _eyeTrackingDeviceStatusObserver.Changed += EyeTrackingDeviceStatusObserver_Changed;
            _eyeTrackerInfoGenerationObserver = eyeTrackerInfoGenerationObserver;

            TrackedEyesCollection = new ObservableCollection<TrackedEyes> { TrackedEyes.LeftEye, TrackedEyes.RightEye, TrackedEyes.BothEyes };
            // Eye data may arrive as soon as this subscription is made, so the calculator and lock
            // must already be set.
            _eyePositionStream = eyePositionProvider.Subscribe(HandleEyePositionData);
            _currentProfileTrackedEyesObserver.Changed += CurrentProfileTrackedEyesObserverOnChanged;
            _profileNameStateObserver.Changed += ProfileNameStateObserverOnChanged;
            _eyeTrackerInfoGenerationObserver.Changed += EyeTrackerInfoGenerationChanged;

            // When the profile name state has no value, an empty string is passed to the profile
            // parser.
            var profileName = _profileNameStateObserver.CurrentValue.GetValueOrDefault("");
            SetProfile(profileName);

            _eyeTrackerGeneration = _eyeTrackerInfoGenerationObserver.GetValueOrDefault("");

            // If the stored value equals the field's current default, the setter returns early and
            // nothing is written back to the engine.
            CurrentTrackedEye = _currentProfileTrackedEyesObserver.CurrentValue.GetValueOrDefault(TrackedEyes.LeftEye);
        }

        /// <summary>
        /// Invalid values are dropped, so the last valid generation is kept.
        /// </summary>
        private void EyeTrackerInfoGenerationChanged(object sender, EngineStateValue<string> e)
        {
            if (!e.IsValid)
            {
                return;
            }

            _eyeTrackerGeneration = e.Value;
            this.LogInfo("Eye tracker generation changed to " + _eyeTrackerGeneration);

            NotifyOfPropertyChange(() => IsCalibrateAllowed);
        }

        /// <summary>
        /// Feeds the sample to the calculator first, so RefreshEyes reads values that already
        /// include it.
        /// </summary>
        private void HandleEyePositionData(StreamData<EyePositionData> eyePositionData)
        {
            _eyesPositioningParametersCalculator.ReceiveGazeData(eyePositionData.Data);
            RefreshEyes();
        }

        public bool IsCalibrateAllowed
        {
            get
            {
                // False only when the generation string is exactly "G5"; an empty or unknown
                // generation allows calibration.
                return _eyeTrackerGeneration != "G5";
            }
        }

        /// <summary>
        /// Assigning through the property writes the value back to the engine; the setter's
        /// equality check keeps this echo from sending the same value again.
        /// </summary>
        private void CurrentProfileTrackedEyesObserverOnChanged(object sender, EngineStateValue<TrackedEyes> e)
        {
            if (!e.IsValid)
            {
                return;
            }
            this.LogInfo(string.Format("Current profile tracked eyes changed to  {0}", e.Value));
            CurrentTrackedEye = e.Value;
        }

        private void ProfileNameStateObserverOnChanged(object sender, EngineStateValue<string> e)
        {
            if (!e.IsValid)
            {
                return;
            }
            this.LogInfo("Current profile name changed to  " + e.Value);
            SetProfile(e.Value);
        }

        public ObservableCollection<TrackedEyes> TrackedEyesCollection { get; private set; }
        public CorrectiveLens CorrectiveLens { get; set; }
        public string ProfileName { get; set; }
        public bool ContactLenses { get; set; }
        public bool Glasses { get; set; }
        public int EyeSize { get; set; }
        public Point? LeftEyePosition { get; set; }
        public Point? RightEyePosition { get; set; }
        public Color LeftEyeColor { get; set; }
        public Color RightEyeColor { get; set; }
        public bool RightEyeVisibility { get; set; }
        public bool LeftEyeVisibility { get; set; }

        /// <summary>
        /// Changing the value updates the engine state without waiting for it (the task is not
        /// awaited) and then updates the local field and UI.
        /// </summary>
        public TrackedEyes CurrentTrackedEye
        {
            get
            {
                return _currentTrackedEye;
            }
            set
            {
                // Check if value is actually different to avoid unnecessary coming and going.
                if (_currentTrackedEye == value)
                {
                    return;
                }
                this.LogInfo(string.Format("Set tracked eye to {0}", value));
                _context.SetStateAsync("eyeTracking.currentprofile.trackedeyes", value);
                _currentTrackedEye = value;
                NotifyOfPropertyChange(() => CurrentTrackedEye);
            }
        }

        public bool CanImproveCalibrationButton
        {
            get
            {
                // Caliburn.Micro uses this Can* guard to enable ImproveCalibrationButton. When the
                // status is unavailable the default Tracking makes it false.
                return _eyeTrackingDeviceStatusObserver.GetValueOrDefault(EyeTrackingDeviceStatus.Tracking) ==
                  EyeTrackingDeviceStatus.ConfigurationRequired;
            }
        }

        public void ImproveCalibrationButton()
        {
            this.LogInfo("Improve calibration clicked by user");
            _configurationFlowLauncher.LaunchConfigurationFlow(ConfigurationTool.SetupAndValidation);
        }

        /// <summary>
        /// Splits the raw profile string into corrective lens and display name, then notifies both
        /// so the view refreshes.
        /// </summary>
        private void SetProfile(string profile)
        {
            var calibrationProfile = CalibrationProfileParser.Parse(profile);
            CorrectiveLens = calibrationProfile.CorrectiveLens;
            ProfileName = calibrationProfile.Name;

            NotifyOfPropertyChange(() => ProfileName);
            NotifyOfPropertyChange(() => CorrectiveLens);
        }

        private void RefreshEyes()
        {
            // Locks so an update in progress finishes before OnDeactivate disposes the
            // subscription.
            lock (_eyePositionStreamLock)
            {
                // All values are read from the calculator inside the lock, so a set of positions,
                // colors and size comes from one refresh.
                EyeSize = _eyesPositioningParametersCalculator.EyeSize;

                LeftEyePosition = ConvertToAbsoluteCoordinatesForEyeTrackerBox(
                    _eyesPositioningParametersCalculator.LeftEyePosition);
                // Both eye colors are computed from the same Distance value, so left and right
                // always get the same color.
                LeftEyeColor =
                    EyesPositioningParametersCalculator.EyeSizeToEyeColor(_eyesPositioningParametersCalculator.Distance);

                RightEyePosition = ConvertToAbsoluteCoordinatesForEyeTrackerBox(
                    _eyesPositioningParametersCalculator.RightEyePosition);
                RightEyeColor =
                    EyesPositioningParametersCalculator.EyeSizeToEyeColor(_eyesPositioningParametersCalculator.Distance);

                // An eye without a position is hidden rather than drawn at a default spot.
                LeftEyeVisibility = LeftEyePosition != null;
                RightEyeVisibility = RightEyePosition != null;

                // Property values are set on the calling thread, but the change notifications are
                // posted to the UI thread for the bindings.
                Execute.BeginOnUIThread(() =>
                    {
                        NotifyOfPropertyChange(() => LeftEyeVisibility);
                        NotifyOfPropertyChange(() => RightEyeVisibility);
                        NotifyOfPropertyChange(() => LeftEyePosition);
                        NotifyOfPropertyChange(() => LeftEyeColor);
                        NotifyOfPropertyChange(() => EyeSize);
                        NotifyOfPropertyChange(() => RightEyePosition);
                        NotifyOfPropertyChange(() => RightEyeColor);

                    });
            }
        }

        /// <summary>
        /// Scales a normalized point by the view size. For example, (0.5, 0.25) with the 200 by 80
        /// view becomes (100, 20). A null position stays null.
        /// </summary>
        private Point? ConvertToAbsoluteCoordinatesForEyeTrackerBox(Point? eyePosition)
        {
            if (eyePosition == null)
            {
                return null;
            }

            return new Point(EyePosViewWidth * eyePosition.Value.X, EyePosViewHeight * eyePosition.Value.Y);
        }

        /// <summary>
        /// Eight normalized points, center first; each read builds a new array.
        /// </summary>
        public IEnumerable<Point> CalibrationPoints
        {
            get
            {
                return new[]
                    {
                        new Point(0.5, 0.5),
                        new Point(1, 0.5),
                        new Point(1, 0),
                        new Point(0.5, 0),
                        new Point(0, 0),
                        new Point(0, 0.5),
                        new Point(0, 1),
                        new Point(1, 1)
                    };
            }
        }

        public void KeyDown(KeyEventArgs e)
        {
            // Auto-repeat events are skipped, so holding the key sends ActivationModeOn only once.
            if (e.IsRepeat)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Return:
                case Key.Space:
                    e.Handled = true;
                    SendActivationModeOnCommand();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Releasing Return or Space first sends Activate while activation mode is still on, then
        /// sends ActivationModeOff. Escape closes the application when the key is released.
        /// </summary>
        public virtual void KeyUp(KeyEventArgs e)
        {
            if (e.IsRepeat)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Return:
                case Key.Space:
                    e.Handled = true;
                    SendActivateCommand();
                    SendActivationModeOffCommand();
                    break;
                case Key.Escape:
                    Application.Current.Shutdown();
                    break;
                default:
                    break;
            }
        }

        public void SendActivationModeOffCommand()
        {
            // The lock and flag make this a no-op unless ActivationModeOn was sent before. The
            // command is started but not awaited.
            lock (_activationModeOnLock)
            {
                if (!_activationModeOn)
                {
                    return;
                }

                _context.CreateActionCommand(ActionType.ActivationModeOff).ExecuteAsync();
                _activationModeOn = false;
            }
        }

        public void SendActivationModeOnCommand()
        {
            // Mirrors SendActivationModeOffCommand. A second call before the matching off is
            // ignored.
            lock (_activationModeOnLock)
            {
                if (_activationModeOn)
                {
                    return;
                }

                _context.CreateActionCommand(ActionType.ActivationModeOn).ExecuteAsync();
                _activationModeOn = true;
            }
        }

        /// <summary>
        /// Sent on every call, with no state check and without awaiting the result.
        /// </summary>
        public void SendActivateCommand()
        {
            _context.CreateActionCommand(ActionType.Activate).ExecuteAsync();
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Disposing under the lock waits for any RefreshEyes already running to finish before
            // the stream is released.
            lock (_eyePositionStreamLock)
            {
                _eyePositionStream?.Dispose();
            }

            // Handlers are detached on every deactivation, whatever the value of close. They are
            // attached only in the constructor.
            _currentProfileTrackedEyesObserver.Changed -= CurrentProfileTrackedEyesObserverOnChanged;
            _profileNameStateObserver.Changed -= ProfileNameStateObserverOnChanged;
            _eyeTrackerInfoGenerationObserver.Changed -= EyeTrackerInfoGenerationChanged;
            _eyeTrackingDeviceStatusObserver.Changed -= EyeTrackingDeviceStatusObserver_Changed;

            return base.OnDeactivateAsync(close, cancellationToken);
        }

        private void EyeTrackingDeviceStatusObserver_Changed(object sender, EngineStateValue<EyeTrackingDeviceStatus> e)
        {
            // Only re-evaluates the button guard; the event's value is not used because the getter
            // reads the observer directly.
            Execute.BeginOnUIThread(() => NotifyOfPropertyChange(() => CanImproveCalibrationButton));
        }
    }
}
