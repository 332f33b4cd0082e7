/*
 * Base for object properties page view models that track, for each numbered field, whether the
 * selected objects disagree. Subclasses decide which objects count through ShouldDisplayObject,
 * fill their values in InitializeControls, and apply edits in ModifyObjects. The typed
 * SetFieldValue overloads call ModifyObjects only when SetProperty reports that the value changed.
 * The varies array is sized by the field count given to the constructor and is indexed by the same
 * field numbers the subclass uses.
 */
using System;
using System.Linq.Expressions;
using System.Drawing;
using Flamingo.ViewModel;
using Rhino.DocObjects;
using Rhino.UI;

namespace Flamingo.ViewModels.ObjectProperties
{
    abstract class ViewModelBase : BaseViewModel
    {
        private readonly bool[] m_varies;

        public ObjectPropertiesPage ObjectPropertiesPage { get; set; }

        protected ViewModelBase(int fieldCount)
        {
            m_varies = new bool[fieldCount];
        }

        public abstract void OnHelp();

        protected virtual void OnShouldDisplay(bool done) { }
        protected abstract bool ShouldDisplayObject(RhinoObject obj);

        public bool ShouldDisplay(ObjectPropertiesPageEventArgs args)
        {
            // OnShouldDisplay gets false on entry and true only after the object scan finishes.
            // The early returns below skip the second call.
            OnShouldDisplay(false);
            if (!FlamingonXtPlugIn.IsCurrentRenderPlugIn)
                return false;

            if (ObjectPropertiesPage == null)
                return false;

            var objs = args.Objects;
            if (objs == null || objs.Length < 1)
                return false;

            bool viewModel = false;

            // The page is shown when at least one object qualifies; the loop stops at the first
            // match.
            foreach (var obj in args.Objects)
            {
                viewModel = ShouldDisplayObject(obj);
                if (viewModel) break;
            }

            OnShouldDisplay(true);

            return viewModel;
        }

        public abstract void InitializeControls(ObjectPropertiesPageEventArgs e);

        protected void ClearVaries()
        {
            for (int i = 0; i < m_varies.Length; i++)
                m_varies[i] = false;
        }

        protected void SetVaries(int field)
        {
            SetVaries(field, true);
        }

        /// <summary>
        /// Plain store with no change notification; callers raise the Varies properties themselves,
        /// as InitializeControls does.
        /// </summary>
        protected void SetVaries(int field, bool value)
        {
            m_varies[field] = value;
        }

        /// <summary>
        /// The notifying variant, used by the public Varies property setters.
        /// </summary>
        protected void SetVaries<T>(Expression<Func<T>> property, bool value, int field)
        {
            SetProperty(property, value, ref m_varies[field]);
        }

        protected bool GetVaries(int field)
        {
            return m_varies[field];
        }

        /// <summary>
        /// Each overload pushes the value to the objects only when it differs from the stored one,
        /// so setting the same value again writes nothing.
        /// </summary>
        protected void SetFieldValue<T>(Expression<Func<T>> property, string value, ref string propertyValue, int field)
        {
            if (SetProperty(property, value, ref propertyValue))
                ModifyObjects(property, field);
        }

        protected void SetFieldValue<T>(Expression<Func<T>> property, bool? value, ref bool? propertyValue, int field)
        {
            if (SetProperty(property, value, ref propertyValue))
                ModifyObjects(property, field);
        }

        protected void SetFieldValue<T>(Expression<Func<T>> property, float value, ref float propertyValue, int field)
        {
            if (SetProperty(property, value, ref propertyValue))
                ModifyObjects(property, field);
        }

        protected void SetFieldValue<T>(Expression<Func<T>> property, double value, ref double propertyValue, int field)
        {
            if (SetProperty(property, value, ref propertyValue))
                ModifyObjects(property, field);
        }

        protected void SetFieldValue<T>(Expression<Func<T>> property, int value, ref int propertyValue, int field)
        {
            if (SetProperty(property, value, ref propertyValue))
                ModifyObjects(property, field);
        }

        protected void SetFieldValue<T>(Expression<Func<T>> property, Color value, ref Color propertyValue, int field)
        {
            if (SetProperty(property, value, ref propertyValue))
                ModifyObjects(property, field);
        }

        /// <summary>
        /// Called after the backing value has changed; field is the same index used for the varies
        /// marks.
        /// </summary>
        protected abstract void ModifyObjects<T>(Expression<Func<T>> property, int field);
    }
}
