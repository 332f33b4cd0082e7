/*
 * Brackets code between two native FPU calls: the constructor makes the first call, and Dispose
 * makes the second call exactly once.
 */
namespace Flamingo
{
  public class FpuSloppyCall : System.IDisposable
  {
    bool m_diposed;
    public FpuSloppyCall()
    {
      UnsafeNativeMethods.AR_FPU_BeforeSloppyCall();
    }
    public void Start() { }
    public void Dispose()
    {
      if (m_diposed)
        return;
      m_diposed = true;
      UnsafeNativeMethods.AR_FPU_AfterSloppyCall();
    }
  }
}
