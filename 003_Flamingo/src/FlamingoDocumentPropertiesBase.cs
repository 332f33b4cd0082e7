/*
 * Base for groups of document settings: each subclass names a sub-dictionary, and values live
 * either in the owning Flamingo document's dictionary or in a standalone dictionary passed in.
 * Properties finds or creates the sub-dictionary on each access. Subclass setters call
 * OnSetProperty, which raises the subclass's own event through InvokePropertyChanged.
 */
using System;
using System.Linq.Expressions;
using Flamingo.ViewModel;
using Rhino.Collections;
using Rhino.UI;

namespace Flamingo
{
  public abstract class FlamingoDocumentPropertiesBase
  {
    /// <summary>
    /// Only one of these two fields is set, depending on which constructor ran.
    /// </summary>
    private readonly FlamingoDoc m_flamingo_doc;
    private readonly ArchivableDictionary m_dictionary;

    #region Properties

    internal abstract string DictionaryName { get; }

    protected abstract bool PropertyChangedIsSet { get; }
    protected abstract void InvokePropertyChanged(object sender, FlamingoDocumentPropertyChangedEventArgs e);

    #endregion

    #region Constructors

    protected FlamingoDocumentPropertiesBase(FlamingoDoc owner)
    {
      m_flamingo_doc = owner;
    }
    protected FlamingoDocumentPropertiesBase(ArchivableDictionary dictionary)
    {
      m_dictionary = dictionary;
    }
    #endregion

    /// <summary>
    /// Zero when the object is backed by a standalone dictionary.
    /// </summary>
    internal IntPtr ConstPointer
    {
      get
      {
        if (m_flamingo_doc != null)
          return m_flamingo_doc.ConstPointer;
        return IntPtr.Zero;
      }
    }

    internal IntPtr NonConstPointer
    {
      get
      {
        if (m_flamingo_doc != null)
          return m_flamingo_doc.NonConstPointer;
        return IntPtr.Zero;
      }
    }

    public FlamingoDoc Document
    {
      get { return m_flamingo_doc; }
    }

    internal ArchivableDictionary Properties
    {
      get
      {
        // The owning document's dictionary takes precedence when there is one.
        var doc = (m_flamingo_doc == null) ? m_dictionary : m_flamingo_doc.Dictionary;
        ArchivableDictionary dict;
        doc.TryGetDictionary(DictionaryName, out dict);
        // A newly created sub-dictionary is stored in its parent, so later writes persist.
        if (dict == null)
        {
          dict = new ArchivableDictionary();
          doc.Set(DictionaryName, dict);
        }
        return dict;
      }
    }

    protected bool OnSetProperty<T>(Expression<Func<T>> property, T oldValue, T newValue)
    {
      // No event is raised without an owning document, without subscribers, or when the values are
      // equal.
      if (m_flamingo_doc == null || !PropertyChangedIsSet || oldValue.Equals(newValue))
        return false;
      // Temporary documents report a change but raise no event.
      if (!m_flamingo_doc.IsTempDoc)
      {
        var name = NotificationObject.ExtractPropertyName(property);
        InvokePropertyChanged(m_flamingo_doc,
          new FlamingoDocumentPropertyChangedEventArgs<T>(m_flamingo_doc, name, oldValue, newValue));
      }
      return true;
    }
  }
}
