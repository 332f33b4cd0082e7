/*
 * Holds plain data for render messages: a type, an integer id, an object payload, and a reference
 * to a completion flag. Messages sharing one flag object all see the same value when it is set.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Runtime;
using Rhino.Render;

using Flamingo.Imaging;
using Flamingo.Input;

namespace Flamingo.Render.Realtime
{
    public class RenderMsgComplete
    {
        public bool Complete;
    }

    public class RenderMsg
    {
        public MsgType Msg;
        public Int32 DataId;
        public Object DataObject;
        public RenderMsgComplete Complete;
    }
}
