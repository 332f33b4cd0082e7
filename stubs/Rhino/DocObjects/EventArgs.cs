// Stand-in for the host CAD program's API (the event arguments of document and table events).
using System;

namespace Rhino
{
  public class DocumentEventArgs : EventArgs
  {
    public DocumentEventArgs(RhinoDoc document)
    {
      Document = document;
    }

    public RhinoDoc Document { get; }
  }

  public class DocumentOpenEventArgs : DocumentEventArgs
  {
    public DocumentOpenEventArgs(RhinoDoc document, string fileName, bool merge, bool reference) : base(document)
    {
      FileName = fileName;
      Merge = merge;
      Reference = reference;
    }

    public string FileName { get; }
    public bool Merge { get; }
    public bool Reference { get; }
  }

  public class DocumentSaveEventArgs : DocumentEventArgs
  {
    public DocumentSaveEventArgs(RhinoDoc document, string fileName, bool exportSelected) : base(document)
    {
      FileName = fileName;
      ExportSelected = exportSelected;
    }

    public string FileName { get; }
    public bool ExportSelected { get; }
  }
}

namespace Rhino.DocObjects
{
  public class RhinoObjectEventArgs : EventArgs
  {
    public RhinoObjectEventArgs(RhinoObject obj)
    {
      TheObject = obj;
    }

    public RhinoObject TheObject { get; }
    public Guid ObjectId => TheObject.Id;
  }

  public class RhinoReplaceObjectEventArgs : EventArgs
  {
    public RhinoReplaceObjectEventArgs(RhinoDoc document, RhinoObject oldObject, RhinoObject newObject)
    {
      Document = document;
      OldRhinoObject = oldObject;
      NewRhinoObject = newObject;
    }

    public RhinoDoc Document { get; }
    public RhinoObject OldRhinoObject { get; }
    public RhinoObject NewRhinoObject { get; }
  }

  public class RhinoModifyObjectAttributesEventArgs : EventArgs
  {
    public RhinoModifyObjectAttributesEventArgs(RhinoDoc document, RhinoObject obj, ObjectAttributes oldAttributes, ObjectAttributes newAttributes)
    {
      Document = document;
      RhinoObject = obj;
      OldAttributes = oldAttributes;
      NewAttributes = newAttributes;
    }

    public RhinoDoc Document { get; }
    public RhinoObject RhinoObject { get; }
    public ObjectAttributes OldAttributes { get; }
    public ObjectAttributes NewAttributes { get; }
  }
}

namespace Rhino.DocObjects.Tables
{
  public enum LayerTableEventType
  {
    Added = 0,
    Deleted = 1,
    Undeleted = 2,
    Modified = 3
  }

  public enum MaterialTableEventType
  {
    Added = 0,
    Deleted = 1,
    Undeleted = 2,
    Modified = 3
  }

  public enum LightTableEventType
  {
    Added = 0,
    Deleted = 1,
    Undeleted = 2,
    Modified = 3
  }

  public class LayerTableEventArgs : EventArgs
  {
    public LayerTableEventArgs(RhinoDoc document, LayerTableEventType type, int index, Layer oldState, Layer newState)
    {
      Document = document;
      EventType = type;
      LayerIndex = index;
      OldState = oldState;
      NewState = newState;
    }

    public RhinoDoc Document { get; }
    public LayerTableEventType EventType { get; }
    public int LayerIndex { get; }
    public Layer OldState { get; }
    public Layer NewState { get; }
  }

  public class MaterialTableEventArgs : EventArgs
  {
    public MaterialTableEventArgs(RhinoDoc document, MaterialTableEventType type, int index, Material oldSettings)
    {
      Document = document;
      EventType = type;
      Index = index;
      OldSettings = oldSettings;
    }

    public RhinoDoc Document { get; }
    public MaterialTableEventType EventType { get; }
    public int Index { get; }
    public Material OldSettings { get; }
  }

  public class LightTableEventArgs : EventArgs
  {
    public LightTableEventArgs(RhinoDoc document, LightTableEventType type, int index, Geometry.Light oldState, Geometry.Light newState)
    {
      Document = document;
      EventType = type;
      LightIndex = index;
      OldState = oldState;
      NewState = newState;
    }

    public RhinoDoc Document { get; }
    public LightTableEventType EventType { get; }
    public int LightIndex { get; }
    public Geometry.Light OldState { get; }
    public Geometry.Light NewState { get; }
  }
}
