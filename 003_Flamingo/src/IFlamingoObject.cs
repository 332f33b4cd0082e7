using System;

namespace Flamingo
{
  /// <summary>
  /// A disposable wrapper of a native toolkit object.
  /// </summary>
  public interface IFlamingoObject : IDisposable
  {
  }
}
