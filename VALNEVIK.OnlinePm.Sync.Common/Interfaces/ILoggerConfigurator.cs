/*
 * Turns lower-level log output on or off through one boolean switch.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
	public interface ILoggerConfigurator
	{
        void ConfigureLowerLevelLogs(bool isEnabled);
	}
}
