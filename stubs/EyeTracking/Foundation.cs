// Engine client library part, written for the program: the application bootstrapper, with a
// Windsor container and the engine host.
using System;
using Caliburn.Micro;
using Castle.Windsor;
using Tobii.Interaction;

namespace Tobii.EyeX.Interaction.Foundation
{
    public abstract class ApplicationBootstrapper : BootstrapperBase
    {
        protected ApplicationBootstrapper()
        {
            Initialize();
        }

        protected IWindsorContainer Container { get; private set; }

        protected Host Host { get; private set; }

        protected void Configure(string applicationId)
        {
            Container = new WindsorContainer();
            Host = new Host(applicationId);
        }

        protected override object GetInstance(Type service, string key)
        {
            return Container.Resolve(service);
        }

        protected override void OnExit(object sender, EventArgs e)
        {
            Host.Dispose();
            Container.Dispose();
            base.OnExit(sender, e);
        }
    }
}
