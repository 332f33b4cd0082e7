/*
 * Holds the folder lists searched for material libraries and texture images, plus the Support
 * folder beside the running assembly. The constructor seeds each search list with one default
 * folder under all-users application data. AddPaths merges further entries in, and BuildPathList
 * can fill a list from numbered registry values under a current-user and a local-machine key. Both
 * go through AddItemToPathList, so the lists only grow by non-empty entries not already present,
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
namespace FlamingoNXtNet
{
 /// <summary>
 /// CFlamingoNXtNet utility class
 /// </summary>
 public class CFlamingoNXtNetPaths
 {
  /// <summary>
  /// Constructor
  /// </summary>
  public CFlamingoNXtNetPaths()
  {
   SupportFolder = String.Empty;
   string assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
   if (!String.IsNullOrEmpty(assemblyPath))
   {
    // Everything up to and including the last backslash is the assembly's folder, e.g.
    // C:\Plug\x.dll gives C:\Plug\Support; no backslash, or one at index 0, gives \Support.
    int index = assemblyPath.LastIndexOf('\\');
    if (index > 0)
    {
     SupportFolder = String.Format(@"{0}Support", assemblyPath.Substring(0, index + 1));
    }
    else
    {
     SupportFolder = @"\Support";
    }
   }
   LibrariesFolder = "";
 
   LocaleLibList = new CFlamingoNXtNetLocaleLibList();
   SearchLibFolders = new List<string>();
   SearchSupportFolders = new List<string>();

   SearchLibFolders.Add(
    CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(
    Rhino.UI.Localization.LocalizeString("Materials", 803)));//%FlamingoCommonAppPath%\Materials
   SearchSupportFolders.Add(
    CFlamingoNxtNetDirectoryManager.BuildDefaultCommonAppPath(@"Resources\Bitmaps",false));//%CommonAppPath%\Resources\Bitmaps

  }//end of CFlamingoNXtNetPaths

  /// <summary>
  /// Search paths for material libraries
  /// </summary>
  public List<String> SearchLibFolders;
  
  /// <summary>
  /// Search paths for texture images
  /// </summary>
  public List<String> SearchSupportFolders;
  
  /// <summary>
  ///  Props for UI
  /// </summary>
  public String SupportFolder { get; set; }

  public String LibrariesFolder { get; set; }

  /// <summary>
  /// resource objects
  /// </summary>
  public CFlamingoNXtNetLocaleLibList LocaleLibList;

  /// <summary>
  /// A null sourceList adds nothing; each item passes through AddItemToPathList, so empty items and
  /// items already in addToList, ignoring case, are skipped.
  /// </summary>
  public void AddPaths(ref List<string> sourceList, ref List<string> addToList)
  {
   if (null != sourceList)
   {
    for (int index = 0; index < sourceList.Count; ++index)
    {
     String item = sourceList[index];
     AddItemToPathList(ref item, ref addToList);
    }
   }
  }//end of  AddPaths
 
  protected void AddItemToPathList(ref String s, ref List<String> list)
  {
   if (String.IsNullOrEmpty(s))
    return;

   foreach (String item in list)
   {
    if (String.Compare(s, item, StringComparison.OrdinalIgnoreCase) == 0)
    {
     return;
    }
   }
   list.Add(s);
  }//end of AddItemToPathList

  /// <summary>
  /// Clears the list first, then reads the current-user key before the local-machine key, so
  /// current-user paths come first. Returns false for an empty name or prefix, for two null keys,
  /// and when neither key yields a DWORD count; a count of zero or less is not a failure.
  /// </summary>
  protected Boolean BuildPathList(RegistryKey rkCu, RegistryKey rkLm,
   String countValueName,String valueNamePrefix, 
   ref List<String> list)
  {
   list.Clear();
   
   if (String.IsNullOrEmpty(countValueName) || String.IsNullOrEmpty(valueNamePrefix))
    return false;

   if (null == rkLm && null == rkCu)
    return false;

   Object regval;
   Int32 value;
   int count_failed = 0;
   for (int i = 0; i < 2; ++i)
   {
    RegistryKey k = i < 1 ? rkCu : rkLm;

    RegistryValueKind regkind = RegistryValueKind.Unknown;
    regval = null;
    try
    {
     if (null != k)
     {
      String[] names = k.GetValueNames();
      Boolean exists = false;
      if (null != names)
      {
       for (int i2 = 0; !exists && i2 < names.Length; ++i2)
       {
        exists = (0 == String.Compare(names[i2], countValueName, StringComparison.OrdinalIgnoreCase));
       }
      }
      if (exists)
      {
       regkind = k.GetValueKind(countValueName);
       regval = k.GetValue(countValueName);
      }
     }
    }
    catch (Exception ex)
    {
     Util.DebugWriteException(ex);
    }

    // A missing value, a value of another kind, or a read exception counts as one failure for this
    // key.
    if (RegistryValueKind.DWord != regkind || null == regval)
    {
     ++count_failed;
     continue;
    }

    value = (Int32)regval;
    if (value <= 0)
    {
     continue;
    }

    for (Int32 j = 0; j < value; ++j)
    {
     // Names are the prefix, a dash and a two-digit index, e.g. prefix Path and j = 3 give
     // Path-03.
     String path_key = String.Format("{0}-{1:d2}", valueNamePrefix, j);

     try
     {
      regval = k.GetValue(path_key);
     }
     catch (Exception ex)
     {
      Util.DebugWriteException(ex);
     }

     if (null == regval)
      continue;

     String path_s = regval.ToString();
     if (String.IsNullOrEmpty(path_s))
      continue;

     // A trailing backslash is dropped so C:\Lib\ and C:\Lib count as the same entry.
     if (@"\" == path_s.Substring(path_s.Length - 1))
     {
      path_s = path_s.Substring(0, path_s.Length - 1);
     }
     AddItemToPathList(ref path_s, ref list);
    }

   }//end of for loop
 
   return (count_failed <= 1);
  }//end of BuildPathList

 }//end of class CFlamingoNXtNetPaths
}
