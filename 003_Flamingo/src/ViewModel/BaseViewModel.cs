/*
 * SetProperty assigns and notifies only when the default equality comparer sees a change;
 * Interop.Show sets Hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Flamingo.ViewModel {
  public abstract class BaseViewModel : ViewModelBase {
    protected bool SetProperty<T, TValue>(Expression<Func<T>> property, TValue value, ref TValue member) {
      if (EqualityComparer<TValue>.Default.Equals(value, member))
        return false;
      member = value;
      RaisePropertyChanged(property);
      return true;
    }

    public bool Hidden { get; set; }
  }
}
