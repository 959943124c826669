/*
 * Lists the kinds of plugin status change.
 */
namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
	public enum PluginStatusChangedTypes
	{
		/// <summary>
		/// Default value, since it is the first member.
		/// </summary>
		None,
		Activated,
		Deactivated,
		Installed
	}
}
