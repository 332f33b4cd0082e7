using System;
using System.Globalization;
using Microsoft.Win32;
using TallaVel;

namespace FlamingoNXtNet
{
	//! \brief Specialization for reading legacy search paths from the registry.
	public class CFlamingoNXtNetV2Paths : CFlamingoNXtNetPaths
	{
		/// <summary>
		/// Store support and library paths for legacy version 2.0 products
		/// </summary>
		public void CheckForLegacySearchPaths()
		{
			// Read in search paths used for file search

			int nLangId = (int)CFlamingoNXtNetSettings.RhinoLanguageIdentifier;
			// Both the current-user and local-machine Paths keys are tried; either one is enough
			// to read the support folder.
			MCheckV2Registry registryOriginal = new MCheckV2Registry(2.0, nLangId);
			if (registryOriginal.RegPathKeyOpened(false, true) || registryOriginal.RegPathKeyOpened(false, false))
			{
				string strValue = "";
				if (registryOriginal.FetchString(false, "Support", ref strValue))
				{
					// An empty Support value is kept as is, so no lone "\" is produced; otherwise
					// "C:\Flam" becomes "C:\Flam\".
					if (!string.IsNullOrEmpty(strValue)) // make sure there's a trailing "\"
						if (@"\" != strValue.Substring(strValue.Length - 1))
							strValue += @"\";
					SupportFolder = strValue;
					strValue = "";
					// Libraries is looked up under the language key first and falls back to the
					// languageless Default Libraries value.
					if (!registryOriginal.FetchString(true, "Libraries", ref strValue))
						registryOriginal.FetchString(false, "Default Libraries", ref strValue);
					// With no library value found, the libraries folder falls back to the support
					// folder just stored.
					LibrariesFolder = string.IsNullOrEmpty(strValue) ? SupportFolder : strValue;

					// then get obsolete search paths
					registryOriginal.BuildPathList("Support count", "Support", ref SearchSupportFolders);
					registryOriginal.BuildPathList("Library count", "Library", ref SearchLibFolders);
				}
			}

			// Close checks each key for null, so it is called even when no key could be opened.
			registryOriginal.Close(); // ok even if never opened

			// This second scan runs after the first, so any folders it finds overwrite those read
			// above.
			CCheckV2Registry registryV1 = new CCheckV2Registry(2.0, nLangId);
			if (registryV1.RegPathKeyOpened(false, true) || registryV1.RegPathKeyOpened(false, false))
			{
				string strValue = "";
				if (registryV1.FetchString(false, "Support", ref strValue))
				{
					if (!string.IsNullOrEmpty(strValue)) // make sure there's a trailing "\"
						if (@"\" != strValue.Substring(strValue.Length - 1))
							strValue += @"\";
					SupportFolder = strValue;
					strValue = "";
					if (!registryV1.FetchString(true, "Libraries", ref strValue))
						registryV1.FetchString(false, "Default Libraries", ref strValue);
					LibrariesFolder = string.IsNullOrEmpty(strValue) ? SupportFolder : strValue;

					// Now take a look at the locales lists
					LocaleLibList.BuildLocaleLibList(registryV1.Root, nLangId);

					// then get new search paths: note that the new keys are languageless
					BuildPathList(registryV1.RkCu, registryV1.Rk, "Support count", "Support", ref SearchSupportFolders);
					// The search lists are passed by ref and are filled from both the user and
					// machine keys.
					BuildPathList(registryV1.RkCu, registryV1.Rk, "Library count", "Library", ref SearchLibFolders);
				}
			}

			registryV1.Close();
		}

		//! \brief Object lets us scan new user and local machine paths
		class CCheckV2Registry
		{
			public readonly string Root;
			public readonly RegistryKey Rk;
			public readonly RegistryKey RkCu;
			private readonly RegistryKey m_rk_lang_id;
			private readonly RegistryKey m_rk_lang_idcu;

			public CCheckV2Registry(double nVersion, int langId)
			{
				// The version is formatted with one decimal, so 2.0 gives "...\Flamingo\2.0"; the
				// separator is always a period.
				Root = string.Format(CultureInfo.InvariantCulture, @"SOFTWARE\TelteRa\Flamingo\{0:n1}", nVersion);
				Rk = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\Paths", Root));
				RkCu = Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\Paths", Root));
				m_rk_lang_id = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\{1}", Root, langId));
				m_rk_lang_idcu = Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}", Root, langId));

				// When no key exists for the requested language ID, 1033 is used so a language key
				// can still be found.
				if (null == m_rk_lang_id)
					m_rk_lang_id = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\{1}", Root, 1033)); // No native IDs - try American English
				if (null == m_rk_lang_idcu)
					m_rk_lang_idcu = Registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}", Root, 1033));
			}

			public void Close()
			{
				if (null != Rk)
					Rk.Close();
				if (null != RkCu)
					RkCu.Close();
				if (null != m_rk_lang_id)
					m_rk_lang_id.Close();
				if (null != m_rk_lang_idcu)
					m_rk_lang_idcu.Close();
			}

			/// <summary>
			/// Reports whether the chosen key (language or Paths, user or machine) was opened,
			/// since any of them may be null.
			/// </summary>
			public bool RegPathKeyOpened(bool bLanguageKey, bool currentUser)
			{
				if (currentUser)
				  return bLanguageKey ? (null != m_rk_lang_idcu) : (null != RkCu);
				


				return bLanguageKey ? (null != m_rk_lang_id) : (null != Rk);
			}

			//! \brief Since FetchString looks up array items directly,
			/// its ideal for lists like "Support00", "Support01", etc, 
			/// or names like that...
			/// \returns true if a string available
			public bool FetchString(bool bUseLanguageKey, string sValueName, ref string sResult)
			{
				if (string.IsNullOrEmpty(sValueName)) return false;

				// Pass 0 reads the current-user key and pass 1 the local-machine key, so a user
				// value wins over a machine value.
				for (int iway = 0; iway < 2; iway++)
				{
					if (RegPathKeyOpened(bUseLanguageKey, iway < 1))
					{
						RegistryKey rk;

						if (iway < 1)
							rk = bUseLanguageKey ? m_rk_lang_idcu : RkCu;
						else
							rk = bUseLanguageKey ? m_rk_lang_id : Rk;

						object oString = rk.GetValue(sValueName);
						// A missing value leaves sResult unchanged, so callers should reset it
						// before each fetch.
						if (null != oString)
						{
							sResult = oString.ToString();
							return true;
						}
					}
				}
				return false;
			}
		}
	}

}
