/*
 * Static holders for the app settings, the login result and a flag that marks a sync as busy.
 */
using RenlaLor.Models;
using Newtonsoft.Json;
using JsonDataClass;

namespace RenlaLor.Data
{
	public class GlobalVariables
	{
		public static Settings AppSetting { get; set; }
		public static JsonAuth LoginAuth { get; set; }

    public static bool BusySync { get; set; } = false;
	}
}
