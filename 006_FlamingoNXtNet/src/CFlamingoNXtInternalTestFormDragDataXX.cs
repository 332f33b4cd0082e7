/*
 * Holds the same drag payload as CFlamingoNXtInternalTestFormDragData, but stores it under the key
 * "SelectedItems", so neither type can read the other's serialized data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace FlamingoNXtNet
{
    using ListView = System.Windows.Forms.ListView;

    [Serializable]
    public class CFlamingoNXtInternalTestFormDragDataXX : System.Runtime.Serialization.ISerializable
    {
        private string[] m_DragItems;
        public string[] SelectedStrings { get { return m_DragItems; } }

        public CFlamingoNXtInternalTestFormDragDataXX(ListView.SelectedListViewItemCollection collection)
        {

            // A null or empty collection skips allocation and leaves the array null.
            if (null != collection && collection.Count > 0)
            {
                m_DragItems = new string[collection.Count];
                for (int i = 0; i < collection.Count; i++) m_DragItems[i] = collection[i].Text;
            }
        }

        // Constructor is protected.
        protected CFlamingoNXtInternalTestFormDragDataXX(
          SerializationInfo info, StreamingContext context)
        {
            // Must match the key written in GetObjectData; a null array round-trips as null.
            m_DragItems =
              info.GetValue("SelectedItems", typeof(string[])) as string[];
        }

        /// <summary>
        /// GetObjectData is virtual so a subclass can add its own values; the demand checks callers
        /// for serialization formatter permission.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SelectedItems", m_DragItems);
        }
    }
}
