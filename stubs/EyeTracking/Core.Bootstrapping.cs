// Engine client library part, written for the program: application helpers, and the services
// that need no engine host.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Tobii.EyeX.Common;
using Tobii.EyeX.Interaction.Core.EngineStates;
using Tobii.EyeX.Interaction.Core.EyePositioning;

namespace Tobii.EyeX.Interaction.Core.Bootstrapping
{
    public static class AppHelper
    {
        private const uint SemFailCriticalErrors = 0x0001;
        private const uint SemNoGpFaultErrorBox = 0x0002;
        private const uint SemNoOpenFileErrorBox = 0x8000;

        /// <summary>
        /// Shuts the application down when an installer signals the system event named after the
        /// program.
        /// </summary>
        public static void MakeAppClosableByInstallers(Application app)
        {
            var closeEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Assembly.GetEntryAssembly().GetName().Name);
            ThreadPool.RegisterWaitForSingleObject(closeEvent,
                (state, timedOut) => app.Dispatcher.BeginInvoke((Action) app.Shutdown), null, Timeout.Infinite, true);
        }

        /// <summary>
        /// Turns off Windows' error dialogs for this process.
        /// </summary>
        public static void DisableWindowsErrorMessages()
        {
            SetErrorMode(SemFailCriticalErrors | SemNoGpFaultErrorBox | SemNoOpenFileErrorBox);
        }

        [DllImport("kernel32.dll")]
        private static extern uint SetErrorMode(uint mode);
    }

    public class CoreInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.Register(
                Component.For<IEyeTrackingScreenProvider>().ImplementedBy<EyeTrackingScreenProvider>(),
                Component.For<IEyesPositioningParametersCalculator>().ImplementedBy<EyesPositioningParametersCalculator>(),
                Component.For<IProfileNameStateObserver>().ImplementedBy<ProfileNameStateObserver>(),
                Component.For<IEyeTrackingDeviceStatusObserver>().ImplementedBy<EyeTrackingDeviceStatusObserver>());
        }
    }
}
