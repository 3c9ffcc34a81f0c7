/*
 * Persists app preferences in the Plugin.Settings CrossSettings store, one static property per
 * preference. Each getter reads the key named after its property through nameof and returns a
 * fixed default when that key is unset. Each setter writes straight back to the store, so values
 * survive restarts, and renaming a property orphans its stored value.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RenlaLor.Helpers
{
  public static class GlobalSettings
  {
    /// <summary>
    /// Resolved on every access rather than cached in a field.
    /// </summary>
    static ISettings AppSettings => CrossSettings.Current;

   	public static string GeneralSettings
    {
      get { return AppSettings.GetValueOrDefault(nameof(GeneralSettings), string.Empty); }
      set { AppSettings.AddOrUpdateValue(nameof(GeneralSettings), value); }
    }

   	/// <summary>
   	/// Boolean preferences default to false and string ones to an empty string until they are first
   	/// set.
   	/// </summary>
   	public static bool AutoLogin
    {
      get { return AppSettings.GetValueOrDefault(nameof(AutoLogin), false); }
      set { AppSettings.AddOrUpdateValue(nameof(AutoLogin), value); }
    }
		
		public static string Username
    {
			get { return AppSettings.GetValueOrDefault(nameof(Username), string.Empty); }
			set { AppSettings.AddOrUpdateValue(nameof(Username), value); }
		}
		
		/// <summary>
		/// Held as a plain string value in the same store as every other preference here.
		/// </summary>
		public static string Password
    {
			get { return AppSettings.GetValueOrDefault(nameof(Password), string.Empty); }
			set { AppSettings.AddOrUpdateValue(nameof(Password), value); }
		}
		
		public static string ServerHost
    {
			get { return AppSettings.GetValueOrDefault(nameof(ServerHost), string.Empty); }
			set { AppSettings.AddOrUpdateValue(nameof(ServerHost), value); }
		}

    public static string ScannerName
    {
      get { return AppSettings.GetValueOrDefault(nameof(ScannerName), string.Empty); }
      set { AppSettings.AddOrUpdateValue(nameof(ScannerName), value); }
    }
    
    public static bool UseBluetoothScanner
    {
      get { return AppSettings.GetValueOrDefault(nameof(UseBluetoothScanner), false); }
      set { AppSettings.AddOrUpdateValue(nameof(UseBluetoothScanner), value); }
    }
    
    public static bool AutoIncrement
    {
      get { return AppSettings.GetValueOrDefault(nameof(AutoIncrement), false); }
      set { AppSettings.AddOrUpdateValue(nameof(AutoIncrement), value); }
    }
    
    /// <summary>
    /// When the key is unset, the default is computed on each read as fifty years before the
    /// current time, so two reads before the first save can return different values.
    /// </summary>
    public static DateTime LastSync
    {
      get { return AppSettings.GetValueOrDefault(nameof(LastSync), DateTime.Now.AddYears(-50)); }
      set { AppSettings.AddOrUpdateValue(nameof(LastSync), value); }
    }

    /// <summary>
    /// Read by ItemDataAccess.GetItemByCode: when true, a code with no barcode record falls back to
    /// an exact item code match.
    /// </summary>
    public static bool SearchByItemCode
    {
      get { return AppSettings.GetValueOrDefault(nameof(SearchByItemCode), false); }
      set { AppSettings.AddOrUpdateValue(nameof(SearchByItemCode), value); }
    }
    
    public static bool AlwaysFullSync
    {
      get { return AppSettings.GetValueOrDefault(nameof(AlwaysFullSync), false); }
      set { AppSettings.AddOrUpdateValue(nameof(AlwaysFullSync), value); }
    }

    public static string DocNo
    {
      get { return AppSettings.GetValueOrDefault(nameof(DocNo), string.Empty); }
      set { AppSettings.AddOrUpdateValue(nameof(DocNo), value); }
    }

    public static string StoreCode
    {
      get { return AppSettings.GetValueOrDefault(nameof(StoreCode), string.Empty); }
      set { AppSettings.AddOrUpdateValue(nameof(StoreCode), value); }
    }

    public static string TerminalId
    {
      get { return AppSettings.GetValueOrDefault(nameof(TerminalId), string.Empty); }
      set { AppSettings.AddOrUpdateValue(nameof(TerminalId), value); }
    }

    public static string LocationUpload
    {
      get { return AppSettings.GetValueOrDefault(nameof(LocationUpload), string.Empty); }
      set { AppSettings.AddOrUpdateValue(nameof(LocationUpload), value); }
    }

    public static bool AutoCloseStockCount
    {
      get { return AppSettings.GetValueOrDefault(nameof(AutoCloseStockCount), false); }
      set { AppSettings.AddOrUpdateValue(nameof(AutoCloseStockCount), value); }
    }
  }
}
