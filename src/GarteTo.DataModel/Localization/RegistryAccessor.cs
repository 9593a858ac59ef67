/*
 * Reads and writes string values under one fixed subkey path in the current user's registry hive.
 * Each method walks that path one segment at a time and closes each intermediate key once the next
 * one is open. SetValue creates any missing segment. GetValue stops on a missing segment and
 * returns an empty string, and GetKeys returns an empty array in that case.
 */
using System;
using Microsoft.Win32;
using System.Data;

namespace GarteTo.DataModel.Localization
{
	internal class RegistryAccessor
	{
		private RegistryAccessor() {}
		private static string localizationPath = @"Software\Alvolia Software\DatabaseRestyle\Localization";

		public static void SetValue(string keyName, string value)
		{
			RegistryKey currentKey = Registry.CurrentUser;
			string[] keyHierarchy = localizationPath.Split('\\');

			for (int i=0; i<keyHierarchy.Length; i++)
			{
				// The key is opened writable so the value can be set on the last key; CreateSubKey
				// also returns a writable key.
				RegistryKey nextKey = currentKey.OpenSubKey(keyHierarchy[i], true);

				if (nextKey == null)
					nextKey = currentKey.CreateSubKey(keyHierarchy[i]);

				// Each opened level is closed once the next one is open.
				if (i > 0)
					currentKey.Close();
				currentKey = nextKey;
			}

			currentKey.SetValue(keyName, value);
			currentKey.Close();
		}

		public static string GetValue(string keyName)
		{
			string retValue = "";

			// A blank or whitespace-only name returns the empty string without touching the
			// registry.
			if (keyName.Trim().Length == 0)
				return retValue;

			RegistryKey currentKey = Registry.CurrentUser;
			string[] keyHierarchy = localizationPath.Split('\\');

			for (int i=0; i<keyHierarchy.Length; i++)
			{
				if (currentKey != null)
				{
					RegistryKey nextKey = currentKey.OpenSubKey(keyHierarchy[i]);
					if (i > 0)
						currentKey.Close();
					currentKey = nextKey;
				}
				else
					return retValue;
			}

			if (currentKey != null)
			{
				// A value name that does not exist yields the empty-string default.
				retValue = (string)currentKey.GetValue(keyName, "");
				currentKey.Close();
			}

			return retValue;
		}

		public static string[] GetKeys()
		{
			RegistryKey currentKey = Registry.CurrentUser;
			string[] keyHierarchy = localizationPath.Split('\\');

			for (int i=0; i<keyHierarchy.Length; i++)
			{
				if (currentKey == null)
					break;

				RegistryKey nextKey = currentKey.OpenSubKey(keyHierarchy[i]);
				if (i > 0)
					currentKey.Close();
				currentKey = nextKey;
			}

			if (currentKey != null)
			{
				string[] names = currentKey.GetValueNames();
				currentKey.Close();
				return names;
			}
			else
				return new string[0];
		}
	}
}
