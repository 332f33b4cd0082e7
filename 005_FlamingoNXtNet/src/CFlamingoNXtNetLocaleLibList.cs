/*
 * Builds, once, a list of locale subkeys under a registry path in HKEY_LOCAL_MACHINE that carry a
 * non-empty "Libraries" value. Each kept subkey name goes into LocaleLibList, and its parsed
 * number goes into LocaleLibLocaleList at the same index. CurLocale records which entry matches
 * the requested locale.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
namespace FlamingoNXtNet
{
 public class CFlamingoNXtNetLocaleLibList
 {
  public List<string> LocaleLibList;

  public List<int> LocaleLibLocaleList;

  public CFlamingoNXtNetLocaleLibList()
  {
   LocaleLibList = new List<string>();
   LocaleLibLocaleList = new List<int>();
   // -1 means no entry matches the requested locale.
   CurLocale = -1;
   Initialized = false;
  }

  public Boolean BuildLocaleLibList(String path, Int32 localeId)
  {
   if (Initialized || String.IsNullOrEmpty(path))
   {
    return Initialized;
   }

   RegistryKey rkm = Registry.LocalMachine.OpenSubKey(path);

   if (null != rkm)
   {
    CurLocale = -1;

    LocaleLibList.Clear();
    LocaleLibLocaleList.Clear();

    Int32 local_id = localeId;

    String[] rkm_subkeyNames = rkm.GetSubKeyNames();

    foreach (String subkey_name in rkm_subkeyNames)
    {
     subkey_name.Trim();

     if (String.IsNullOrEmpty(subkey_name))
      continue;

     Int32 locale_id = 0;
     // Names that are not numbers, and ids of zero or less, are skipped.
     if (!Int32.TryParse(subkey_name, out locale_id) || locale_id <= 0)
     {
      continue;
     }

     RegistryKey rksub = rkm.OpenSubKey(subkey_name);

     if (null == rksub)
      continue;
     
     object libraries = rksub.GetValue("Libraries");
     if (null != libraries && !String.IsNullOrEmpty(libraries.ToString()))
     {
      if (locale_id == local_id)
      {
       // Set before the Add, so Count is the index the entry is about to take, e.g. 0 for the
       // first match.
       CurLocale = LocaleLibList.Count;
      }
      LocaleLibList.Add(subkey_name);

      LocaleLibLocaleList.Add(locale_id);
     }

     rksub.Close();
     rksub = null;
    }

    rkm.Close();
    rkm = null;
   }

   // Initialized stays false when nothing was found, so a later call reads the registry again.
   Initialized = LocaleLibList.Count > 0;
   return Initialized;
  }//end of BuildLocaleLibList

  public Boolean Initialized  {get; private set;}

  public Int32 CurLocale  {get; set;}

 }//end of class CFlamingoNXtNetLocaleLibList
}
