/*
 * Tracks, for each field index, whether a field is unchanged ("same"), "changed" or "varies", in
 * an array whose size is set at construction and whose slots start as "same". All single-field
 * reads and writes go through FieldState and SetFieldState, which check the index first: an
 * out-of-range read returns "same" and an out-of-range write does nothing. AnyFieldsChanged
 * reports whether at least one field holds "changed", and the bulk setters overwrite every slot.
 */
namespace FlamingoNXtNet
{
    public class FlamingoNXtControlFieldStates
    {
        public enum field_state
        {
            same,
            changed,
            varies
        }




        /// <summary>
        /// One state per field index; the length is fixed by the constructor's count and never
        /// changes.
        /// </summary>
        private field_state[] m_fields;

        /// <summary>
        /// A negative count makes the array allocation throw; a count of zero gives a tracker in
        /// which every index is out of range.
        /// </summary>
        public FlamingoNXtControlFieldStates(int iFieldCount)
        {
            m_fields = new field_state[iFieldCount];

            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = field_state.same;
            }
        }

        public bool AnyFieldsChanged()
        {
            // The loop condition ends the scan once this many "changed" slots are found, so with a
            // limit of 1 it stops at the first one; "varies" slots are not counted.
            const int maxFieldsChangedToStop = 1;
            int fieldsChanged = 0;

            for (int i = 0; (fieldsChanged < maxFieldsChangedToStop) && (i < m_fields.Length); i++)
            {
                if (field_state.changed == m_fields[i])
                {
                    fieldsChanged++;
                }
            }

            // Example: states {same, varies, changed} make the count 1 at index 2, the loop stops
            // there, and the result is true.
            return fieldsChanged > 0;
        }

        public bool FieldChanged(int field)
        {
            return FieldState(field) == field_state.changed;
        }

        public bool FieldVaries(int field)
        {
            return FieldState(field) == field_state.varies;
        }

        private bool FieldSame(int field)
        {
            return FieldState(field) == field_state.same;
        }

        public void SetFieldChanged(int field)
        {
            SetFieldState(field, field_state.changed);
        }

        public void SetFieldVaries(int field)
        {
            SetFieldState(field, field_state.varies);
        }

        public void SetFieldSame(int field)
        {
            SetFieldState(field, field_state.same);
        }

        public void SetAllFieldSame()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = field_state.same;
            }
        }

        public void SetAllFieldChanged()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = field_state.changed;
            }
        }

        public void SetAllFieldVaries()
        {
            for (int i = 0; i < m_fields.Length; i++)
            {
                m_fields[i] = field_state.varies;
            }
        }

        public field_state FieldState(int field)
        {
            // This default is what an invalid index yields: with three fields, field 5 reads as
            // "same", so FieldChanged and FieldVaries both return false for it.
            field_state fs = field_state.same;

            if (ValidateFieldIndex(field))
            {
                fs = m_fields[field];
            }

            return fs;
        }

        public void SetFieldState(int field, field_state state)
        {
            // Out-of-range indices are ignored instead of throwing.
            if (ValidateFieldIndex(field))
            {
                m_fields[field] = state;
            }
        }

        private bool ValidateFieldIndex(int field)
        {
            return field >= 0 && field < m_fields.Length;
        }
    }
}
