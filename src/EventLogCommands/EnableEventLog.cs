/*
 * Turns the event log setting on and saves the settings, but only when the event log already holds
 * entries and the setting is currently off; CanExecute always allows it.
 */
namespace EventLogCommands
{
	using System.Linq;
	using AppEventLog;

	class EnableEventLog : AppEventLog.ICommand
	{
		public bool CanExecute(CommandArgs e) => true;

		public void Execute(CommandArgs e) 
		{
			var settingsManager = ApplicationHost.SettingsProvider.GetInstance();

			if (Factory.Instance.GetEventLog().Entries.Any())
			{
				if (!settingsManager.GetSettings().GeneralSettings.EventLogSettings.Enabled)
				{
					settingsManager.GetSettings().GeneralSettings.EventLogSettings.Enabled = true;
					settingsManager.Save(settingsManager.GetSettings());
				}
			}
		}
	}
}
