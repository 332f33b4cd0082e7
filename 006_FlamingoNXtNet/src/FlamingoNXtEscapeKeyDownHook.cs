/*
 * Watches keyboard input through a low-level Windows keyboard hook and records whether any key,
 * and Escape in particular, went down since the last Enable. Enable installs the hook and clears
 * both flags, while Disable or Dispose removes it. The flags are read through properties that also
 * turn true once Rhino reports the command as canceled.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FlamingoNXtNetInteropServices;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  class FlamingoNXtEscapeKeyDownHook : IDisposable
  {
    private FlamingoNXtNetInteropServices.HookProc m_WindowsHookProcedure;
    private int m_hHook;
    private bool m_bEscapeKeyPressed;
    private bool m_bKeyPressed;

    public void Dispose()
    {
      this.Disable();
    }

    public void Enable()
    {
      this.EscapeKeyPressed = false;
      this.KeyPressed = false;
      // The delegate is kept in a field so it is not garbage collected while native code still
      // holds the hook.
      if (m_WindowsHookProcedure == null)
        m_WindowsHookProcedure = new FlamingoNXtNetInteropServices.HookProc(EscapeKeyDownHookProc);
      if (m_WindowsHookProcedure != null && m_hHook == 0)
        m_hHook = NativeMethods.SetWindowsHookEx(13, m_WindowsHookProcedure, Marshal.GetHINSTANCE(Assembly.GetExecutingAssembly().GetModules()[0]), 0);
    }

    public void Disable()
    {
      if (m_hHook == 0)
        return;
      NativeMethods.UnhookWindowsHookEx(m_hHook);
      m_hHook = 0;
    }

    private int EscapeKeyDownHookProc(int nCode, int wParam, IntPtr lParam)
    {
      if (nCode >= 0)
      {
        KeyboardHookStruct keyboardHookStruct = (KeyboardHookStruct) Marshal.PtrToStructure(lParam, typeof (KeyboardHookStruct));
        // 256 and 260 are the key-down and system key-down messages, so key-up messages set
        // nothing. CallNextHookEx is called in every case so other hooks still see the key.
        if (256 == wParam || 260 == wParam)
        {
          this.m_bKeyPressed = true;
          Keys keys = (Keys) keyboardHookStruct.VirtualKeyCode;
          if (Keys.Escape == keys)
            this.m_bEscapeKeyPressed = true;
        }
      }
      return NativeMethods.CallNextHookEx(this.m_hHook, nCode, wParam, lParam);
    }

    public bool EscapeKeyPressed
    {
      get
      {
        if (RhUtil.RhinoApp().CommandCanceled())
          m_bEscapeKeyPressed = true;
        return m_bEscapeKeyPressed;
      }
      set { m_bEscapeKeyPressed = value; }
    }

    public bool KeyPressed
    {
      get
      {
        if (RhUtil.RhinoApp().CommandCanceled())
          m_bKeyPressed = true;
        return m_bKeyPressed;
      }
      set { m_bKeyPressed = value; }
    }
  }
}
