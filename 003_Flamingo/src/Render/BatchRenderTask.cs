using System;
using System.Drawing;
using System.Linq.Expressions;
using Flamingo.ViewModel;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Display;

namespace Flamingo.Render
{
  /// <summary>
  /// Every setting lives in one ArchivableDictionary, under a key built by ExtractPropertyName from
  /// the property itself. Keeping property names stable keeps stored values readable; a missing key
  /// reads back as the default shown in each getter.
  /// </summary>
  public class BatchRenderTask
  {
    private readonly ArchivableDictionary m_dictionary;
    public readonly FlamingoDocumentRenderSizeProperties RenderSizeSizeProperties;
    
    /// <summary>
    /// Constructs a new BatchRender task.
    /// </summary>
    public BatchRenderTask()
    {
      m_dictionary = new ArchivableDictionary();
      // The render-size properties are given this same dictionary.
      RenderSizeSizeProperties = new FlamingoDocumentRenderSizeProperties(m_dictionary);
    }

    private BatchRenderTask(ArchivableDictionary dictionary)
    {
      m_dictionary = dictionary;
      RenderSizeSizeProperties = new FlamingoDocumentRenderSizeProperties(dictionary);
    }

    /// <summary>
    /// A null dictionary gives a null task, not an empty one.
    /// </summary>
    internal static BatchRenderTask FromDictionary(ArchivableDictionary dictionary)
    {
      return dictionary == null ? null : new BatchRenderTask(dictionary);
    }

    internal ArchivableDictionary Dictionary
    {
      get {  return m_dictionary;  }
    }

    /// <summary>
    /// Gets the Id of the task.
    /// </summary>
    public Guid Id { get; internal set; }


    /// <summary>
    /// Creates a copy of this and returns it.
    /// </summary>
    /// <returns></returns>
    public BatchRenderTask Duplicate()
    {
      // The copy gets its own new dictionary. Id is not part of the dictionary, so the copy's Id
      // stays Guid.Empty.
      var copy_of_this = new BatchRenderTask();
      copy_of_this.CopyFrom(this);
      return copy_of_this;
    }

    /// <summary>
    /// Copies the state of content from the source.
    /// </summary>
    /// <param name="source"></param>
    public void CopyFrom(BatchRenderTask source)
    {
      if (source == null)
        throw new ArgumentNullException("source");
      // Clearing first keeps keys that the source lacks from surviving the copy.
      m_dictionary.Clear();
      m_dictionary.AddContentsFrom(source.m_dictionary);
      ArchivableDictionary out_put_size;
      // The render-size sub-dictionary is set again from a newly built dictionary with the same
      // name and contents, so this task holds its own nested dictionary instance.
      source.m_dictionary.TryGetDictionary(RenderSizeSizeProperties.DictionaryName, out out_put_size);
      // If the source has no render-size sub-dictionary, the plain copy stands.
      if (out_put_size == null) return;
      var copy_of_out_put_size = new ArchivableDictionary { Name = out_put_size.Name };
      copy_of_out_put_size.AddContentsFrom(out_put_size);
      m_dictionary.Set(RenderSizeSizeProperties.DictionaryName, copy_of_out_put_size);
    }


    /// <summary>
    /// Gets the ViewportInfo to Render.
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    public ViewportInfo GetViewToRender(RhinoDoc doc)
    {
      // A named view is found by name and a standard view by the ViewToRender id; a null document
      // or no match gives null.
      if (doc == null) return null;
      if (IsNamedView)
      {
        int index = doc.NamedViews.FindByName(NamedView);
        return index >= 0 ? doc.NamedViews[index].Viewport : null;
      }
      var view = doc.Views.Find(ViewToRender);
      if( view != null )
        return new ViewportInfo(view.MainViewport);
      return null;
    }

    public bool IsValidToRenderAndSave 
    {
      // The farm file plays no part here: only Enabled and a non-empty local bitmap path count.
      get { return Enabled && !string.IsNullOrEmpty(RenderBitmapFile); }
    }

    #region Dictionary Property Wrappers

    /// <summary>
    /// Gets/Sets the Active view render uses to render.
    /// </summary>
    public Guid ViewToRender
    {
      get { return m_dictionary.GetGuid(NotificationObject.ExtractPropertyName(() => ViewToRender), Guid.Empty); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => ViewToRender), value); }
    }

    /// <summary>
    /// Is this going to use a standard view or named view as the ViewToRender
    /// </summary>
    public bool IsNamedView
    {
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => IsNamedView), false); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => IsNamedView), value); }
    }

    /// <summary>
    /// Gets/Sets the Named view if it is used to render the model.
    /// </summary>
    public string NamedView
    {
      get { return m_dictionary.GetString(NotificationObject.ExtractPropertyName(() => NamedView), string.Empty); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => NamedView), value); }
    }


    /// <summary>
    /// Gets/Sets bitmap file to save if you use the render farm.
    /// </summary>
    public string FarmBitmapFile
    {
      get { return m_dictionary.GetString(NotificationObject.ExtractPropertyName(() => FarmBitmapFile), string.Empty); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => FarmBitmapFile), value); }
    }

    /// <summary>
    /// Use the alpha channel for Flaming render farm.
    /// </summary>
    public bool FarmBitmapUseAlpha
    {
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => FarmBitmapUseAlpha), false); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => FarmBitmapUseAlpha), value); }
    }

    /// <summary>
    /// Gets/Sets bitmap file to save on local render.
    /// </summary>
    public string RenderBitmapFile
    {
      get { return m_dictionary.GetString(NotificationObject.ExtractPropertyName(() => RenderBitmapFile), string.Empty); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => RenderBitmapFile), value); }
    }
    

    /// <summary>
    /// Use the alpha channel for local render.
    /// </summary>
    public bool RenderBitmapUseAlpha
    {
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => RenderBitmapUseAlpha), false); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => RenderBitmapUseAlpha), value); }
    }

    /// <summary>
    /// Gets/Sets native file to save if you use the render farm.
    /// </summary>
    public string NativeFile
    {
      get { return m_dictionary.GetString(NotificationObject.ExtractPropertyName(() => NativeFile), string.Empty); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => NativeFile), value); }
    }

    /// <summary>
    /// Gets/Sets the render passes.
    /// </summary>
    public int RenderPassess
    {
      get { return m_dictionary.Getint(NotificationObject.ExtractPropertyName(() => RenderPassess), 10); }
      // Stored as at least 1, e.g. 0 or -5 is saved as 1; a missing key reads as 10.
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => RenderPassess), Math.Max(1,value)); }
    }

    /// <summary>
    /// Gets/Sets Use Document Output Size
    /// </summary>
    public bool UseDocumentRenderSize
    {
      // Defaults to true when the key is missing.
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => UseDocumentRenderSize), true); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => UseDocumentRenderSize), value); }
    }

    /// <summary>
    /// Gets/Sets if this is for reference only.
    /// </summary>
    public bool IsReference
    {
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => IsReference), false); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => IsReference), value); }
    }


    /// <summary>
    /// Gets/Sets whether or not this render is Enabled.
    /// </summary>
    public bool Enabled
    {
      // Defaults to true, so a task read from a dictionary without this key is enabled.
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => Enabled), true); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => Enabled), value); }
    }

    /// <summary>
    /// Gets/Sets the Use Viewport Size
    /// </summary>
    public bool UseViewportSize
    {
      // Defaults to true when the key is missing.
      get { return m_dictionary.GetBool(NotificationObject.ExtractPropertyName(() => UseViewportSize), true); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => UseViewportSize), value); }
    }

    /// <summary>
    /// Gets/Sets the Image Size
    /// </summary>
    public Size ImageSize
    {
      get
      {
        // Kept as two keys with "Width" and "Height" appended; missing keys give 640 x 480. The
        // setter stores the values unchecked.
        var width = m_dictionary.GetInteger(NotificationObject.ExtractPropertyName(() => ImageSize) + "Width",640);
        var height = m_dictionary.GetInteger(NotificationObject.ExtractPropertyName(() => ImageSize) + "Height", 480);
        return new Size(width,height);
      }
      set
      {
        m_dictionary.Set(NotificationObject.ExtractPropertyName(() => ImageSize) + "Width",value.Width);
        m_dictionary.Set(NotificationObject.ExtractPropertyName(() => ImageSize) + "Height",value.Height);
      }
    }

    /// <summary>
    /// Gets/Sets the Image DPI
    /// </summary>
    public double ImageDpi
    {
      // A missing key reads as 72.
      get { return m_dictionary.GetDouble(NotificationObject.ExtractPropertyName(() => ImageDpi), 72.0); }
      set { m_dictionary.Set(NotificationObject.ExtractPropertyName(() => ImageDpi), value); }
    }


    #endregion
  }
}
