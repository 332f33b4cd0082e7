namespace TallaVel
{
  // The interfaces of the wrapper classes that 001's ArNxtToolkitDotNET64.h.cs does not declare. Nothing in the
  // assembly or its callers calls through them, so they hold no members; each wrapper class implements its own.
  public interface IArBase
  {
  }

  public interface IArSun : IArBase
  {
  }

  public interface IArToolkit : IArBase
  {
  }

  public interface IArView : IArBase
  {
  }

  public interface IArMesh : IArBase
  {
  }

  public interface IArMapping : IArBase
  {
  }

  public partial interface IArMaterialImage : IArBase
  {
  }

  public interface IArPlant : IArBase
  {
  }

  public interface IArPlantDef : IArBase
  {
  }

  public interface IArPlantGen : IArBase
  {
  }

  public interface IArPlantMesh : IArBase
  {
  }

  public interface IArPlantTexture : IArBase
  {
  }

  public interface IArStdPlantDef : IArBase
  {
  }

  public interface IArConiferPlantDef : IArBase
  {
  }

  public interface IArPalmPlantDef : IArBase
  {
  }

  public interface IArTernaryPlantDef : IArBase
  {
  }

  public interface IArTernaryPlantOrder : IArBase
  {
  }

  public interface IArTempFolder : IArBase
  {
  }

  public interface IArSpinlock : IArBase
  {
  }

  public interface IArRaytraceNotify : IArBase
  {
  }

  public interface IArNativeImageFile : IArBase
  {
  }

  public interface IArNativeImageProgress : IArBase
  {
  }

  public interface IArDocScanner : IArBase
  {
  }

  public interface IArXmlNode : IArBase
  {
  }

  public interface IArXmlReader : IArBase
  {
  }

  public interface IArXmlWriter : IArBase
  {
  }

  public interface ICheckV2Registry
  {
  }
}
