// Stand-in for the engine's configuration program, which can't be had: a launch is logged.
using Tobii.Common.Logging;

namespace Tobii.EyeX.Interaction.Foundation.Applications
{
    public enum ConfigurationTool
    {
        SetupAndValidation
    }

    public interface IConfigurationFlowLauncher
    {
        void LaunchConfigurationFlow(ConfigurationTool tool);
    }

    public class ConfigurationFlowLauncher : IConfigurationFlowLauncher
    {
        public void LaunchConfigurationFlow(ConfigurationTool tool)
        {
            this.LogInfo("Launching configuration flow " + tool);
        }
    }
}
