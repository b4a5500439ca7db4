// Stand-in for Caliburn.Micro's WPF bootstrapper, which the package registry does not serve:
// only what the program calls, with its naming rule for views and its x:Name conventions for
// the kinds of element the program's views hold.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public abstract class BootstrapperBase
    {
        /// <summary>
        /// Runs Caliburn.Micro's UI-thread work on the application's dispatcher, points IoC at
        /// this bootstrapper, configures it and hooks the application's start and exit.
        /// </summary>
        protected void Initialize()
        {
            PlatformProvider.Current = new WpfPlatformProvider();
            IoC.GetInstance = GetInstance;
            Configure();
            Application.Current.Startup += OnStartup;
            Application.Current.Exit += OnExit;
        }

        protected virtual void Configure()
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        /// <summary>
        /// Shows the view of the view model as the main window, bound to it by convention.
        /// </summary>
        protected async Task DisplayRootViewFor<TViewModel>()
        {
            var viewModel = GetInstance(typeof(TViewModel), null);
            var viewModelType = viewModel.GetType();
            var viewTypeName = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            viewTypeName = viewTypeName.Substring(0, viewTypeName.Length - "ViewModel".Length) + "View";
            var window = (Window) GetInstance(viewModelType.Assembly.GetType(viewTypeName, true), null);

            foreach (var property in viewModelType.GetProperties())
            {
                if (window.FindName(property.Name) is TextBlock textBlock)
                {
                    textBlock.SetBinding(TextBlock.TextProperty, property.Name);
                }
            }
            foreach (var method in viewModelType.GetMethods())
            {
                if (method.GetParameters().Length == 0 && window.FindName(method.Name) is Button button)
                {
                    button.Click += (sender, e) => method.Invoke(viewModel, null);
                    if (viewModelType.GetProperty("Can" + method.Name) != null)
                    {
                        button.SetBinding(UIElement.IsEnabledProperty, "Can" + method.Name);
                    }
                }
            }
            window.DataContext = viewModel;

            if (viewModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }
            Application.Current.MainWindow = window;
            window.Show();
        }

        private class WpfPlatformProvider : DefaultPlatformProvider
        {
            private static Dispatcher Dispatcher => Application.Current.Dispatcher;

            public override void BeginOnUIThread(Action action)
            {
                Dispatcher.BeginInvoke(action);
            }

            public override void OnUIThread(Action action)
            {
                Dispatcher.Invoke(action);
            }

            public override Task OnUIThreadAsync(Func<Task> action)
            {
                return Dispatcher.InvokeAsync(action).Task.Unwrap();
            }
        }
    }
}
