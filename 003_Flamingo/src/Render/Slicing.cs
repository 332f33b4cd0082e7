/*
 * Turns on Toolkit.Archiving and sets the static DisplayRenderFrame flag for the lifetime of an
 * instance, clearing both when it is disposed.
 */
using System;

namespace Flamingo.Render
{
    public class Slicing : IDisposable
    {
        public static bool DisplayRenderFrame { get; private set; }
        public Slicing(bool displayRenderFrame)
        {
            DisplayRenderFrame = displayRenderFrame;
            Toolkit.Archiving = true;
        }

        public void Dispose()
        {
            bool disable = false;
            Toolkit.Archiving = disable;
            DisplayRenderFrame = disable;
        }
    }
}
