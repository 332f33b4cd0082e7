/*
 * Tracks whether each of a fixed number of indexed fields is Same, Changed or Varies, with every
 * field starting as Same. Callers mark fields by index, then query them one at a time or ask
 * whether any has changed. Every per-field getter and setter goes through FieldState or
 * SetFieldState, so an out-of-range index reads as Same and a write to one is ignored.
 */
using System;

namespace FlamingoNXtNet
{
    public class FlamingoNXtControlFieldStates
    {
        public enum FieldStateMode { Same, Changed, Varies }

        /// <summary>
        /// One entry per field index; the length is fixed at construction.
        /// </summary>
        private readonly FieldStateMode[] m_fields;

        /// <summary>
        /// A negative count makes the array allocation throw; a count of zero gives a tracker where
        /// every query reads Same.
        /// </summary>
        public FlamingoNXtControlFieldStates(Int32 iFieldCount)
        {
            m_fields = new FieldStateMode[iFieldCount];
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = FieldStateMode.Same;
            }
        }

        /// <summary>
        /// Stops scanning at the first Changed field; Varies fields do not count, so a tracker
        /// holding only Same and Varies returns false.
        /// </summary>
        public bool AnyFieldsChanged()
        {
            int nChangedFields = 0;
            int i = 0;
            while (nChangedFields < 1 && i < m_fields.Length)
            {
                if (FieldStateMode.Changed == m_fields[i])
                    nChangedFields++;

                i++;
            }

            return (nChangedFields > 0);
        }

        public bool FieldChanged(Int32 field)
        {
            return (FieldState(field) == FieldStateMode.Changed);
        }

        public bool FieldVaries(Int32 field)
        {
            return (FieldState(field) == FieldStateMode.Varies);
        }

        public bool FieldSame(Int32 field)
        {
            return (FieldState(field) == FieldStateMode.Same);
        }

        public void SetFieldChanged(Int32 field)
        {
            SetFieldState(field, FieldStateMode.Changed);
        }

        public void SetFieldVaries(Int32 field)
        {
            SetFieldState(field, FieldStateMode.Varies);
        }

        public void SetFieldSame(Int32 field)
        {
            SetFieldState(field, FieldStateMode.Same);
        }

        public void SetAllFieldSame()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = FieldStateMode.Same;
            }
        }

        public void SetAllFieldChanged()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = FieldStateMode.Changed;
            }
        }

        public void SetAllFieldVaries()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = FieldStateMode.Varies;
            }
        }

        /// <summary>
        /// Out-of-range fields report Same instead of throwing.
        /// </summary>
        public FieldStateMode FieldState(Int32 field)
        {
            if (ValidateFieldIndex(field))
                return m_fields[field];
            else
                return FieldStateMode.Same;
        }

        public void SetFieldState(Int32 field, FieldStateMode stateMode)
        {
            if (ValidateFieldIndex(field))
                m_fields[field] = stateMode;
        }

        private bool ValidateFieldIndex(int field)
        {
            return (field >= 0 && field < m_fields.Length);
        }
    }
}
