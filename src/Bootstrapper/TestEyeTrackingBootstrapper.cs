/*
 * Starts the test eye-tracking app. It registers view models and windows as singletons, connects
 * to the host and shows the main window once. The window appears when the connection reports
 * Connected or after a three-second wait, whichever comes first. A lock and a flag let only the
 * first of these paths display it. On exit the view model is deactivated and the WPF agent is
 * removed and disposed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Castle.Core;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Caliburn.Micro;
using Tobii.EyeX.Common.Extensions;
using Tobii.EyeX.Interaction.Core.Bootstrapping;
using Tobii.EyeX.Interaction.Foundation;
using Tobii.EyeX.Interaction.Foundation.Bootstrapping;
using Tobii.EyeX.Interaction.TestEyeTracking.ViewModels;
using Tobii.EyeX.Interaction.TestEyeTracking.Views;
using Tobii.Interaction;
using Tobii.Interaction.Client;
using Tobii.Interaction.Wpf;

namespace Tobii.EyeX.Interaction.TestEyeTracking.Bootstrapper
{
    class TestEyeTrackingBootstrapper : ApplicationBootstrapper
    {
        #region Private constants, fields, etc

        /// <summary>
        /// Guards the displayed flag, because the connection event and the delayed task can both
        /// call the display method, possibly on different threads.
        /// </summary>
        private readonly object _lockObject = new object();

        #endregion

        #region Private fields

        private WpfInteractorAgent _agent;
        private bool _mainWindowDisplayed;

        #endregion

        protected override void Configure()
        {
            base.Configure("YOUR_APPLICATION_ID");

            // Every type in this assembly whose name ends in ViewModel is a singleton, so OnExit
            // resolves the same view model instance that was displayed.
            Container.Register(Types
                .FromAssembly(GetType().Assembly)
                .Where(x => x.Name.EndsWith("ViewModel"))
                .Configure(x => x.LifeStyle.Is(LifestyleType.Singleton)));

            Container.Register(Classes
                .FromAssemblyContaining<TestEyeTrackingView>()
                .BasedOn<Window>()
                .WithServiceSelf()
                .LifestyleSingleton());

            // Kept in a field so OnExit can remove it from the host and dispose it.
            _agent = Host.InitializeWpfAgent();
            Host.EnableConnection();

            Container.Install(new CoreInstaller());
            Container.Install(new FoundationInstaller(Host));
        }

        private void ContextOnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs connectionStateChangedEventArgs)
        {
            if (connectionStateChangedEventArgs.State == ConnectionState.Connected)
            {
                StopWaitingForConnectionAndDisplayMainWindow();
            }
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            base.OnStartup(sender, e);
            this.LogInfo("OnStartup - Test Eye Tracking starting up...");

            Host.Context.ConnectionStateChanged += ContextOnConnectionStateChanged;

            // Checked after subscribing, so a connection made before the subscription is still
            // noticed.
            if (Host.Context.ConnectionState == ConnectionState.Connected)
            {
                StopWaitingForConnectionAndDisplayMainWindow();
                return;
            }

            this.LogInfo("Waiting for engine connection...");
            // Fallback: after three seconds the window is shown either way, with an error logged
            // if the engine is still not connected.
            Task.Delay(3000).ContinueWith(t =>
            {
                if (Host.Context.ConnectionState != ConnectionState.Connected)
                {
                    this.LogError("Failed to connect to engine.");
                }
                StopWaitingForConnectionAndDisplayMainWindow();
            });
        }

        private void StopWaitingForConnectionAndDisplayMainWindow()
        {
            lock (_lockObject)
            {
                // Whichever caller arrives second returns here, so the window is displayed at most
                // once.
                if (_mainWindowDisplayed)
                {
                    return;
                }
                // Unsubscribes so later connection changes no longer call this method.
                Host.Context.ConnectionStateChanged -= ContextOnConnectionStateChanged;
                _mainWindowDisplayed = true;

                // Queued on the UI thread because the caller may be a connection event or a task
                // continuation.
                Execute.OnUIThreadAsync(() => DisplayRootViewFor<TestEyeTrackingViewModel>());
            }
        }

        protected override void OnExit(object sender, EventArgs e)
        {
            Container.Resolve<TestEyeTrackingViewModel>()?.DeactivateAsync(true);
            Host.RemoveInteractorAgent(_agent);
            _agent?.Dispose();
            base.OnExit(sender, e);
        }
    }
}
