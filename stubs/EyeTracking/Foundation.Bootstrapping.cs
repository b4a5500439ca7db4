// Engine client library part, written for the program: the services of the engine host.
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Tobii.EyeX.Interaction.Core.EyePositioning;
using Tobii.EyeX.Interaction.Core.Gaze;
using Tobii.EyeX.Interaction.Foundation.Applications;
using Tobii.EyeX.Interaction.Foundation.States;
using Tobii.Interaction;
using Tobii.Interaction.Framework;

namespace Tobii.EyeX.Interaction.Foundation.Bootstrapping
{
    public class FoundationInstaller : IWindsorInstaller
    {
        private readonly Host _host;

        public FoundationInstaller(Host host)
        {
            _host = host;
        }

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.Register(
                Component.For<IContext, Context>().Instance(_host.Context),
                Component.For<IGazeManager, IEyePositionProvider>().Instance(_host.Streams),
                Component.For<IConfigurationFlowLauncher>().ImplementedBy<ConfigurationFlowLauncher>(),
                Component.For<ICurrentProfileTrackedEyesObserver>().ImplementedBy<CurrentProfileTrackedEyesObserver>(),
                Component.For<IEyeTrackerInfoGenerationObserver>().ImplementedBy<EyeTrackerInfoGenerationObserver>());
        }
    }
}
