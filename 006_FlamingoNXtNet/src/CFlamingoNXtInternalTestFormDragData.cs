/*
 * Captures the text of the ListView items that are selected when a drag starts and carries it as a
 * serializable payload. A drop target reads the strings back through SelectedStrings after the
 * object has been serialized and rebuilt.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    [Serializable]
    public class CFlamingoNXtInternalTestFormDragData : System.Runtime.Serialization.ISerializable
    {
        protected string[] m_SelectedStrings;

        public string[] SelectedStrings
        {
            get { return m_SelectedStrings; }
        }

        /// <summary>
        /// Copies each selected item's Text in selection order; a null or empty selection leaves
        /// SelectedStrings null rather than an empty array.
        /// </summary>
        public CFlamingoNXtInternalTestFormDragData(ListView.SelectedListViewItemCollection selected)
        {
            if (null == selected || selected.Count < 1)
            {
                m_SelectedStrings = null;
            }
            else
            {
                m_SelectedStrings = new string[selected.Count];

                if (null != m_SelectedStrings)
                {
                    for (int i = 0; i < selected.Count; i++)
                    {
                        m_SelectedStrings[i] = selected[i].Text;
                    }
                }
            }
        }

        // Constructor is protected.
        protected CFlamingoNXtInternalTestFormDragData(SerializationInfo info, StreamingContext context)
        {
            // Reads the array under the same key that GetObjectData writes, so renaming one key
            // requires renaming the other.
            m_SelectedStrings = info.GetValue("DragDropSelectedStrings", typeof(System.String[])) as System.String[];
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DragDropSelectedStrings", m_SelectedStrings);
        }
    }
}
