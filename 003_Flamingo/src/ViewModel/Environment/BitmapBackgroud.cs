/*
 * Two image background types that differ only in the flag each passes to the ImageBackgroud base
 * constructor.
 */
using Rhino.Render;
using Rhino;

namespace Flamingo.ViewModel.Environment
{
    internal class HdrBackgroud : ImageBackgroud
    {
        public HdrBackgroud() : base(true)
        {
        }

    }

    internal class BitmapBackgroud : ImageBackgroud
    {
        public BitmapBackgroud() : base(false)
        {
        }
    }
}
