/*
 * Carries a material through drag and drop and serializes it, so the payload can also travel
 * between processes. GetObjectData writes the material ID, creating process ID, drag image index,
 * editor flag and the material as an XML string; the protected constructor reads the same keys
 * back and rebuilds the material, leaving it null when the string is empty or does not parse.
 * Receivers compare the stored process ID with their own to decide whether the ID can be used
 * directly.
 */
using System;
using System.Text;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace FlamingoNXtNet
{
    [ComVisible(true)]
    [Serializable, Guid("42B9ED18-E802-49C1-8127-43B524E94BB7")]
    public class CFlamingoNXtPlugInDropTragetData : ISerializable
    {
        protected CFlamingoNXtPlugInDropTragetData(SerializationInfo info, StreamingContext context)
        {
            // Field initializers run before this body, so if a read throws, the remaining fields
            // keep their defaults; for example, m_iProcessID then holds the receiving process's
            // ID.
            try
            {
                this.m_idMaterial           = (Guid)info.GetValue("DragDataMaterialID", typeof(Guid));
                this.m_iProcessID           = info.GetInt32("DragDataProcessID");
                this.m_iDragImage           = info.GetInt16("DragDataImageIndex");
                this.m_bUseAdvancedMaterialEditor = info.GetBoolean("DragDataUseAdvancedMaterialEditor");
                
                String strData              = info.GetString("DragDataMaterialXMLString");
                if (String.IsNullOrEmpty(strData))
                {
                    this.m_material = null;
                }
                else
                {
                    // m_material is still null from its initializer here, so a new material is
                    // always created before parsing.
                    if (null == m_material) m_material = new CFlamingoNXtArMaterials.CArMaterial();
                    if ((null != m_material) && (false == this.m_material.FromXMLString(strData)))
                    {
                        this.m_material = null;
                    }
                }
            }
            catch { }
        }
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            try
            {
                info.AddValue("DragDataMaterialID", this.m_idMaterial);
                info.AddValue("DragDataProcessID", this.m_iProcessID);
                info.AddValue("DragDataImageIndex", this.m_iDragImage);
                info.AddValue("DragDataUseAdvancedMaterialEditor", this.m_bUseAdvancedMaterialEditor);
                if (null == this.m_material)
                {
                    info.AddValue("DragDataMaterialXMLString","");
                }
                else
                {
                    info.AddValue("DragDataMaterialXMLString", this.m_material.ToXMLString());
                }
            }
            catch { }
        }
        public CFlamingoNXtPlugInDropTragetData(CFlamingoNXtArMaterials.ICArMaterial material)
        {
            PrepareForDragDrop(material);
        }
        public void PrepareForDragDrop(CFlamingoNXtArMaterials.ICArMaterial material)
        {
            this.m_material = new CFlamingoNXtArMaterials.CArMaterial(material);
            if (null == material)
            {
                this.m_idMaterial = Guid.Empty;
                // With a non-null material, the drag image index stays at 0 unless the caller sets
                // it.
                this.m_iDragImage = -1;
            }
            else
            {
                this.m_idMaterial = material.ID;
                this.m_bUseAdvancedMaterialEditor = material.UseAdvancedEditor;
            }
        }
        public Guid   m_idMaterial          = Guid.Empty;
        public Int32  m_iDragImage          = 0;
        public Int32  ProcessID             {get{return this.m_iProcessID;}}
        public Boolean ProcessIDCurrent     {get{return (this.ProcessID == System.Diagnostics.Process.GetCurrentProcess().Id);}}
        private Boolean m_bUseAdvancedMaterialEditor = true;
        /// <summary>
        /// Set when the object is created; a deserialized copy overwrites it with the sending
        /// process's ID.
        /// </summary>
        private Int32 m_iProcessID    = System.Diagnostics.Process.GetCurrentProcess().Id; // process id to make sure drop is in this process, if not copy materials to current process
        public CFlamingoNXtArMaterials.CArMaterial m_material = null;
        
        private void PrintDEBUGMessage(String s)
        {
        }
    }
}
