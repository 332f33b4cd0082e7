/*
 * Connects native model-filer progress reports to managed subclasses. Each instance creates a
 * native progress object tagged with its own GUID and registers itself in a static dictionary
 * under that GUID. One static callback is handed to native code when the first instance is made;
 * it looks up the instance by GUID and forwards the action and fraction completed to the
 * subclass's Update. When the last registered instance is released the callback is unregistered,
 * and a later instance registers it again.
 */
using System;
using System.Collections.Generic;

namespace Flamingo.Render
{
    public abstract class FileProgress : IDisposable
    {
        /// <summary>
        /// The int handed back to native code is 1 when the subclass's Update returned true and 0
        /// otherwise.
        /// </summary>
        internal delegate int UpdateProgressCallback(Guid id, UnsafeNativeMethods.ArModelFilerProgressAction action, float completed);
        /// <summary>
        /// Held in a static field so the delegate passed to native code stays reachable while
        /// registered; set by the first instance and cleared when the last one is released.
        /// </summary>
        private static UpdateProgressCallback g_update_progress_callback;

        public enum Action
        {
            Start = 1,
            Update = 2,
            Done = 3,
            Error = 4
        }

        private readonly Guid m_id = Guid.NewGuid();
        private IntPtr m_pointer = IntPtr.Zero;

        protected FileProgress()
            : base()
        {
            m_pointer = UnsafeNativeMethods.CArModelFilerProgress_New(m_id);

            if (g_update_progress_callback == null)
            {
                g_update_progress_callback = OnUpdateProgress;
                UnsafeNativeMethods.CArModelFilerProgress_SetUpdateCallback(g_update_progress_callback);
            }

            g_dictionary.Add(m_id, this);
        }

        ~FileProgress()
        {
            Dispose(true);
        }

        public abstract bool Update(Action action, float completed);

        public void Dispose()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both Dispose and the finalizer come here; a zero pointer marks an instance already
        /// released, so repeated calls do nothing.
        /// </summary>
        protected void Dispose(bool finalizing)
        {
            if (m_pointer == IntPtr.Zero)
            {
                return;
            }

            if (g_dictionary.ContainsKey(m_id))
            {
                g_dictionary.Remove(m_id);
            }

            UnsafeNativeMethods.CArModelFilerProgress_Delete(m_pointer);
            m_pointer = IntPtr.Zero;

            // The shared callback stays registered while any instance remains in the dictionary.
            if (g_dictionary.Count > 0)
            {
                return;
            }

            g_update_progress_callback = null;
            UnsafeNativeMethods.CArModelFilerProgress_SetUpdateCallback(null);
        }

        internal IntPtr ConstPointer
        {
            get { return m_pointer; }
        }

        internal IntPtr NonConstPointer
        {
            get { return ConstPointer; }
        }

        /// <summary>
        /// An unknown id returns 0, an action outside the four known values throws, and any other
        /// action is cast to Action by numeric value and passed to Update.
        /// </summary>
        private static int OnUpdateProgress(Guid id, UnsafeNativeMethods.ArModelFilerProgressAction action, float completed)
        {
            FileProgress file_progress;
            g_dictionary.TryGetValue(id, out file_progress);
            if (file_progress == null)
            {
                return 0;
            }

            switch (action)
            {
                case UnsafeNativeMethods.ArModelFilerProgressAction.Start:
                case UnsafeNativeMethods.ArModelFilerProgressAction.Update:
                case UnsafeNativeMethods.ArModelFilerProgressAction.Done:
                case UnsafeNativeMethods.ArModelFilerProgressAction.Error:
                    break;
                default:
                    throw new Exception("Unknown UnsafeNativeMethods.ArModelFilerProgressAction");
            }

            return file_progress.Update((Action)action, completed) ? 1 : 0;
        }

        /// <summary>
        /// Maps each live instance's GUID to the instance; entries are added in the constructor and
        /// removed when the instance is released.
        /// </summary>
        private static readonly Dictionary<Guid, FileProgress> g_dictionary = new Dictionary<Guid, FileProgress>();
    }
}
