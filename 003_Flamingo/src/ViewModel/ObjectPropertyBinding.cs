using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Flamingo.UI;

namespace Flamingo.ViewModel
{
  /// <summary>
  /// Maps property names to PropertyInfo objects looked up on one object's runtime type. Adding the
  /// same name again replaces the earlier entry.
  /// </summary>
  public class ObjectProperty : IEnumerable<KeyValuePair<string, PropertyInfo>>
  {
    private readonly Dictionary<string, PropertyInfo> m_dictionary = new Dictionary<string, PropertyInfo>();

    public void Add(object addObject, string propertyName)
    {
      // Check for null arguments
      if (addObject == null)
      {
        throw new ArgumentNullException("addObject");
      }

      if (string.IsNullOrEmpty(propertyName))
      {
        throw new ArgumentNullException("propertyName");
      }

      // Check to see if there is a property with the name passed as a parameter of the method
      var objectType = addObject.GetType();
      // The lookup finds only public properties, so a missing or non-public name is rejected here
      // rather than when a value is set.
      var objectProperty = objectType.GetProperty(propertyName);
      if (null == objectProperty)
      {
        throw new Exception("The addObject does not contain a property named " + propertyName);
      }

      m_dictionary[propertyName] = objectProperty;
    }

    public void SetValue(object addObject, object value)
    {
      // Check for null args
      if (addObject == null)
      {
        throw new ArgumentNullException("addObject");
      }

      // For every dictionary entry
      foreach (var property in m_dictionary.Where(property => null != property.Value) )
      {
        // Set its property value to the passed in value
        property.Value.SetValue(addObject, value, null);
      }
    }

    public PropertyInfo GetProperty<T>(Expression<Func<T>> propertyName)
    {
      return GetProperty(NotificationObject.ExtractPropertyName(propertyName));
    }

    public PropertyInfo GetProperty(string propertyName)
    {
      PropertyInfo result;
      m_dictionary.TryGetValue(propertyName, out result);
      return result;
    }
    public IEnumerator<KeyValuePair<string, PropertyInfo>> GetEnumerator()
    {
      return m_dictionary.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  /// <summary>
  /// Groups bound objects by the object itself, using its Equals and GetHashCode. Each object keeps
  /// its own set of target properties.
  /// </summary>
  public class ObjectPropertyDictionary : IEnumerable<KeyValuePair<object, ObjectProperty>>
  {
    private readonly Dictionary<object, ObjectProperty> m_dictionary = new Dictionary<object, ObjectProperty>();

    public void Add(object addObject, string propertyName)
    {
      // Check for null arguments
      if (addObject == null)
      {
        throw new ArgumentNullException("addObject");
      }

      ObjectProperty objectProperty;
      m_dictionary.TryGetValue(addObject, out objectProperty);

      // Check to see if there is an object property
      if (null == objectProperty)
      {
        objectProperty = new ObjectProperty();
        // The first Add for an object creates its entry, and later Adds for that object extend the
        // same entry.
        m_dictionary.Add(addObject, objectProperty);
      }

      objectProperty.Add(addObject, propertyName);
    }

    public void SetValue(object value)
    {
      // For every dictionary entry
      foreach (var objectProperty in m_dictionary)
      {
        objectProperty.Value.SetValue(objectProperty.Key, value);
      }
    }

    public ObjectProperty GetObjectProperty(object objectToLookUp)
    {
      ObjectProperty result;
      m_dictionary.TryGetValue(objectToLookUp, out result);
      return result;
    }
    public IEnumerator<KeyValuePair<object, ObjectProperty>> GetEnumerator()
    {
      return m_dictionary.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  /// <summary>
  /// Maps a view-model property name to every object property that should mirror it. The flow is
  /// one-way, from the view model to the bound objects.
  /// </summary>
  public class ObjectPropertyBinding : IEnumerable<KeyValuePair<string, ObjectPropertyDictionary>>
  {
    private readonly Dictionary<string, ObjectPropertyDictionary> m_dictionary =
      new Dictionary<string, ObjectPropertyDictionary>();

    private INotifyPropertyChanged m_data_context;

    /// <summary>
    /// The constructor subscribes to dataContext at once, and a null context leaves the binding
    /// inactive.
    /// </summary>
    public ObjectPropertyBinding(INotifyPropertyChanged dataContext)
    {
      DataContext = dataContext;
    }

    public void PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only process senders that are not null
      if (sender == null)
      {
        return;
      }

      ObjectPropertyDictionary objectPropertyDictionary;
      // A notification with a null or empty property name finds no entry, because Bind rejects
      // empty names.
      m_dictionary.TryGetValue(e.PropertyName ?? string.Empty, out objectPropertyDictionary);

      // Check to see if we have to process this sender
      if (null == objectPropertyDictionary)
      {
        // Not interested in this property, so just return
        return;
      }

      var senderType = sender.GetType();
      // The current value is read back from the sender by reflection rather than taken from the
      // event. Every bound target then gets that same value.
      var viewModelPropertyInfo = senderType.GetProperty(e.PropertyName);

      // Check for non-null PropertyInfo
      if (null == viewModelPropertyInfo)
      {
        // Cannot get property, so throw an exception
        throw new Exception("Property " + e.PropertyName + "not found");
      }

      var value = viewModelPropertyInfo.GetValue(sender, null);
      objectPropertyDictionary.SetValue(value);
    }

    /// <summary>
    /// A single T makes the compiler require that the bound property and the view-model property
    /// have the same type.
    /// </summary>
    public void Bind<T>(object bindObject, Expression<Func<T>> objectPropertyName,
      Expression<Func<T>> viewModelPropertyName)
    {
      Bind(bindObject, NotificationObject.ExtractPropertyName(objectPropertyName),
        NotificationObject.ExtractPropertyName(viewModelPropertyName));
    }

    public void Bind(object bindObject, string objectPropertyName, string viewModelPropertyName)
    {
      // Check to see if bindObject parameter is null
      if (bindObject == null)
      {
        throw new ArgumentNullException("bindObject");
      }

      // Check to see if objectPropertyName parameter is null or empty
      if (string.IsNullOrEmpty(objectPropertyName))
      {
        throw new ArgumentException("Missing required addObject property name.", "objectPropertyName");
      }

      // Check to see if viewModelPropertyName parameter is null or empty 
      if (string.IsNullOrEmpty(viewModelPropertyName))
      {
        throw new ArgumentException("Missing required view model property name.", "viewModelPropertyName");
      }

      ObjectPropertyDictionary objectPropertyDictionary;
      m_dictionary.TryGetValue(viewModelPropertyName, out objectPropertyDictionary);

      // Check to see if there is an object property
      if (null == objectPropertyDictionary)
      {
        objectPropertyDictionary = new ObjectPropertyDictionary();
        m_dictionary.Add(viewModelPropertyName, objectPropertyDictionary);
      }

      objectPropertyDictionary.Add(bindObject, objectPropertyName);
    }

    public ObjectPropertyDictionary GetObjectPropertyDictionary<T>(Expression<Func<T>> propertyName)
    {
      return GetObjectPropertyDictionary(NotificationObject.ExtractPropertyName(propertyName));
    }

    public ObjectPropertyDictionary GetObjectPropertyDictionary(string propertyName)
    {
      ObjectPropertyDictionary result;
      m_dictionary.TryGetValue(propertyName, out result);
      return result;
    }

    public INotifyPropertyChanged DataContext
    {
      get
      {
        return m_data_context;
      }

      set
      {
        // Assigning the same context again returns early, so the handler is never subscribed
        // twice.
        if (Equals(m_data_context, value))
        {
          return;
        }

        if (m_data_context != null)
        {
          // The old context is unsubscribed before the new one is stored. Otherwise it would keep
          // pushing values into the bound objects.
          m_data_context.PropertyChanged -= PropertyChanged;
        }

        m_data_context = value;
        if (m_data_context != null)
        {
          m_data_context.PropertyChanged += PropertyChanged;
        }
      }
    }
    public IEnumerator<KeyValuePair<string, ObjectPropertyDictionary>> GetEnumerator()
    {
      return m_dictionary.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
