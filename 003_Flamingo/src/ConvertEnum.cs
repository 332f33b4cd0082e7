/*
 * Turns raw integers into enum members: a value the target enum defines is cast directly, and any
 * other value falls back to a fixed member of that enum. For example, 999 passed to
 * ToFlamingoMaterialTemplate yields None, if 999 is not defined.
 */
using Flamingo.DocObjects;
// ReSharper disable RedundantCast

namespace Flamingo
{
  public static class ConvertEnum
  {
    public static FlamingoMaterialTemplate ToFlamingoMaterialTemplate(int i)
    {
      if (System.Enum.IsDefined(typeof(FlamingoMaterialTemplate), i))
        return (FlamingoMaterialTemplate) i;

      return FlamingoMaterialTemplate.None;
    }

    public static FlamingoMaterialNodeType ToFlamingoMaterialNodeType(int i)
    {
      if (System.Enum.IsDefined(typeof(FlamingoMaterialNodeType), i))
        return (FlamingoMaterialNodeType) i;

      return FlamingoMaterialNodeType.Empty;
    }

    internal static UnsafeNativeMethods.ArMaterialNodeType ToArMaterialNodeType(int i)
    {
      if (System.Enum.IsDefined(typeof(UnsafeNativeMethods.ArMaterialNodeType), i))
        return (UnsafeNativeMethods.ArMaterialNodeType) i;

      return UnsafeNativeMethods.ArMaterialNodeType.Empty;
    }

    /// <summary>
    /// Unlike the int overloads, this one has no IsDefined check.
    /// </summary>
    internal static UnsafeNativeMethods.ArMaterialNodeType ToArMaterialNodeType(FlamingoMaterialNodeType nodeType)
    {
      // A non-Empty node type is converted by its number alone, so this relies on the Flamingo and
      // native node enums sharing the same underlying value for each member.
      if (FlamingoMaterialNodeType.Empty != nodeType)
        return (UnsafeNativeMethods.ArMaterialNodeType) nodeType;

      return UnsafeNativeMethods.ArMaterialNodeType.Empty;
    }

    public static MaterialReflectiveShaderType ToMaterialReflectiveShaderType(int i)
    {
      if (System.Enum.IsDefined(typeof(MaterialReflectiveShaderType), i))
        return (MaterialReflectiveShaderType) i;

      return MaterialReflectiveShaderType.Balanced;
    }

    public static FlamingoMaterialHighlightType ToFlamingoMaterialHighlightType(int i)
    {
      if (System.Enum.IsDefined(typeof(FlamingoMaterialHighlightType), i))
        return (FlamingoMaterialHighlightType) i;

      return FlamingoMaterialHighlightType.Custom;
    }
  }
}
