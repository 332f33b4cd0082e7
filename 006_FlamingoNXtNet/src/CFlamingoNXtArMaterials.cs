using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TallaVel;
using System.Collections.Generic;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Keeps track of the Flamingo materials for a specific Rhino document instance
    /// </summary>
    public class CFlamingoNXtArMaterials : IDisposable
    {
        /// <summary>
        /// Represents a single Flamingo nXt material
        /// </summary>
        public class CArMaterial : MArMaterial, ICArMaterial
        {
            /// <summary>
            /// export as a ArMaterial include file
            /// </summary>
            /// <param name="wndParent"></param>
            /// <returns></returns>
            public bool Export(IWin32Window wndParent)
            {
                // Shows the save dialog first; a cancelled dialog returns null, which
                // Export(string) treats as failure, so nothing is written.
                return Export(ExportFileDialog(wndParent, Name));
            }

            /// <summary>
            /// Export Flamingo nXt Material as an include file
            /// </summary>
            /// <param name="sFileName"></param>
            /// <returns></returns>
            public bool Export(string sFileName)
            {
                // Fails on a null or empty file name without calling Write; otherwise success
                // means Write reported a positive result.
                return sFileName != null && sFileName.Length > 0 && Write(sFileName, true) > 0;
            }

            /// <summary>
            /// Static, so the flag is shared by every material in every document. Nothing shown
            /// here ever sets it, so the getter below reflects only what other code assigns.
            /// </summary>
            private static bool m_bAdvancedFormShown = false;
            /// <summary>
            /// True if the advanced editor has been at least once - false if the simple form has been used exclusively
            /// </summary>
            public static bool AdvancedFormShown
            {
                get { return m_bAdvancedFormShown; }
            }

            /// <summary>
            /// Static, so the last imported material file is remembered across calls and documents
            /// and offered as the default in the next import dialog.
            /// </summary>
            private static  string m_sDefaultMaterialFile = null;

            /// <summary>
            /// Show an open file dialog to pick a Flamingo nXt material include file.
            /// </summary>
            /// <param name="wndParent">Parent window</param>
            /// <param name="sDefFileName">The file name to default to open (The open dialog will be initialized to show this)</param>
            /// <returns>The selected file name, or null</returns>
            public static string ImportFileDialog(IWin32Window wndParent,string sDefFileName)
            {
                // A null parent falls back to Rhino's main window so the dialog is still modal to
                // the application.
                if (wndParent == null)
                {
                    wndParent = RhUtil.RhinoApp().MainWnd();
                }

                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = FlamingoNXtNet.UI.Localization.LocalizeString("Import Flamingo nXt Material", 216);
                dlg.Filter = FlamingoNXtNet.UI.Localization.LocalizeString("Material (*.ArMaterial)|*.ArMaterial", 217);
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;
                dlg.CheckFileExists = true;
                // The remembered material directory is only the starting point; it is overridden
                // below when a default file can be located.
                dlg.InitialDirectory = CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialMaterialDirectory;
                dlg.FileName = m_sDefaultMaterialFile;
                // An empty or null caller default falls back to the last file picked in this
                // session, so repeated imports open where the user left off.
                if (string.IsNullOrEmpty(sDefFileName))
                    sDefFileName = m_sDefaultMaterialFile;
                if (!string.IsNullOrEmpty(sDefFileName))
                {
                    // Util.FindFile resolves the default name to a real path; when it returns null
                    // the dialog keeps the remembered directory and the earlier file name.
                    string sf = Util.FindFile(sDefFileName);
                    if(sf!=null)
                    {
                       dlg.FileName=sf;
                       // Opening in the folder of the found file keeps the dialog consistent with
                       // the preselected name.
                       dlg.InitialDirectory = Path.GetDirectoryName(sf);
                    }
                }

                if (DialogResult.OK == dlg.ShowDialog())
                {
                    // Remembering the choice and updating the shared material directory only
                    // happen on OK, so a cancelled dialog leaves both unchanged.
                    m_sDefaultMaterialFile = dlg.FileName;
                    CFlamingoNxtNetDirectoryManager.SetDirectoryFromFileName(dlg.FileName, ref CFlamingoNXtNetApp.App.AppSettings.DiretoryManager.m_sInitialMaterialDirectory);
                    return dlg.FileName;
                }
                return null;
            }
            
            /// <summary>
            /// Import Flamingo nXt Material from an include file.  Note: this function merely fills in the settings
            /// on this class instance.  No changes are made to Rhino's document (this will happen when the command exits)
            /// </summary>
            /// <param name="wndParent">Parent window</param>
            /// <param name="sDefFileName">The file name to default to open (The open dialog will be initialized to show this)</param>
            /// <param name="bOverwriteWarning"></param>
            /// <param name="guidOverwrite"></param>
            /// <returns></returns>
            public bool ImportWithFileDialog(IWin32Window wndParent,string sDefFileName, bool bOverwriteWarning, out Guid guidOverwrite)
            {
                
                // A cancelled dialog yields null, which Import rejects, returning false with
                // guidOverwrite left as Guid.Empty.
                return Import(ImportFileDialog(wndParent, sDefFileName), bOverwriteWarning, wndParent,out guidOverwrite);
            }

            /// <summary>
            /// Import Flamingo nXt Material from an include file,filename is specified in this call. 
            /// Note: this function merely fills in the settings
            /// on this class instance.  No changes are made to Rhino's document (this will happen when the command exits)
            /// </summary>
            /// <param name="sFileName">file name to open</param>
            /// <param name="bOverwriteWarning">True if the user should be warned before an existing material is removed</param>
            /// <param name="wndParent">The window to use as the parent for the warning dlg, this can be null</param>
            /// <param name="guidOverwriteExisting">Set to the GUID of an existing material with the same name that was replaced</param>
            /// <returns>True on success</returns>
            public bool Import(string sFileName, bool bOverwriteWarning,IWin32Window wndParent,out Guid guidOverwriteExisting)
            {
                // The out parameter is set first so every return path, including early failures,
                // leaves it defined as Guid.Empty.
                guidOverwriteExisting=Guid.Empty;
                if (!string.IsNullOrEmpty(sFileName))
                {

                    // The previous cursor is saved and restored around Read because reading a
                    // material file can take noticeable time.
                    Cursor myCursor = System.Windows.Forms.Cursor.Current;
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    int r = Read(sFileName);
                    System.Windows.Forms.Cursor.Current = myCursor;

                    // Read returns a positive value on success; zero or less means the file could
                    // not be read and the method returns false.
                    if (r > 0)
                    {
                        //material name save if not, we could run into some conflicts
                        string sName = Path.GetFileNameWithoutExtension(sFileName);
                        // Doc falls back to the active document when this material has no owning
                        // collection, so doc is normally non-null.
                        CFlamingoNXtArDoc doc = Doc;
                        if (doc != null && bOverwriteWarning)
                        {
                            // With the overwrite warning on, the material takes the file name
                            // unchanged, because the caller may replace the existing entry that
                            // has this name.
                            Name=sName;
                            int i = doc.Materials.MaterialIndex(sName);
                            // MaterialIndex compares names case-insensitively, so "Brick" and
                            // "brick" count as the same material here.
                            if(i>=0 && i<doc.Materials.Count)
                            {
                                if(wndParent==null)
                                {
                                    wndParent=RhUtil.RhinoApp().MainWnd();
                                }
                                DialogResult dr=MessageBox.Show(wndParent,
                                    string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("A material named \"{0}\" currently exists\n\nDo you want to replace it?", 218),sName) ,
                                    FlamingoNXtNet.UI.Localization.LocalizeString("Replace Material", 219),MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
                                // The default button is No, so pressing Enter keeps the existing
                                // material and the import returns false.
                                if(DialogResult.Yes!=dr)
                                {
                                    return false;
                                }
                                // The GUID of the material that will be replaced goes back to the
                                // caller. This path returns before UseAdvancedEditor is set from
                                // the template below.
                                CFlamingoNXtArMaterials.CArMaterial mat=doc.Materials.Material(i) as CArMaterial;
                                if(mat!=null)
                                {
                                    guidOverwriteExisting=mat.m_guid;
                                }
                                // Returns true even when the existing entry is not a CArMaterial;
                                // guidOverwriteExisting then stays Guid.Empty.
                                return true;
                            }
                        }else if (doc != null)
                        {
                            // Without the warning, a clashing name gets a suffix from
                            // NewMaterialName, e.g. "Brick" becomes "Brick 00", so the import
                            // never collides with an existing material.
                            Name = doc.Materials.NewMaterialName(sName);
                        }
                        else
                        {
                            Name = sName;
                        }
                        // Only the USA basic template is opened in the advanced editor by default;
                        // every other template starts in its simple form.
                        UseAdvancedEditor = (Template == (int)MArMaterial.kEditorTemplate.kTemplateNone);
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Show a dialog to export an include file
            /// </summary>
            /// <param name="wndParent"></param>
            /// <param name="sName"></param>
            /// <returns></returns>
            public static string ExportFileDialog(IWin32Window wndParent, string sName)
            {
                if (wndParent == null)
                {
                    wndParent = RhUtil.RhinoApp().MainWnd();
                }
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Title = FlamingoNXtNet.UI.Localization.LocalizeString("Export Flamingo nXt Material", 214);
                dlg.Filter = FlamingoNXtNet.UI.Localization.LocalizeString("Material (*.ArMaterial)|*.ArMaterial", 215);
                dlg.FilterIndex = 1;
                dlg.InitialDirectory = Util.AppSettings.DiretoryManager.m_sInitialArMaterialDirectory;
                dlg.RestoreDirectory = true;

                // Characters that are not allowed in file names are replaced with '_' so the
                // suggested name is accepted by the dialog, e.g. "A/B" becomes "A_B.ArMaterial".
                char[] invalidchars = Path.GetInvalidFileNameChars();
                foreach (char invalidchar in invalidchars)
                {
                    // sName must not be null here; Replace is called on it for every invalid
                    // character before the empty check below runs.
                    sName = sName.Replace(invalidchar, '_');
                }
                // An empty name leaves the file name box blank rather than suggesting
                // ".ArMaterial" with no base name.
                dlg.FileName = string.IsNullOrEmpty(sName) ? "" : sName + ".ArMaterial";

                if (DialogResult.OK == dlg.ShowDialog())
                {
                    return dlg.FileName;
                }
                return null;
            }

            /// <summary>
            /// Exceptions from the base Dispose are swallowed, so disposing a material never
            /// throws; this matters because the collection disposes its materials in a loop.
            /// </summary>
            protected override void Dispose(bool disposing) 
            {
                try
                {
                    base.Dispose(disposing);
                }
                catch
                { }
            }
            protected bool m_bIsReference = false;

            internal bool m_bUseAdvancedEditor = false;

            internal Bitmap m_BitmapPreview = null;
            internal string m_EditingMaterialFile = null;

            /// <summary>
            /// If true, the material has to read chunk data from the 3dm file
            /// </summary>
            internal bool m_bReadXML = false;
            /// <summary>
            /// ID of the material from the Flamingo nXt material library
            /// </summary>
            internal Guid m_guid = Guid.Empty;
            /// <summary>
            /// Stays -1 unless set by a caller; ClearNewMaterialIndex resets it on every material
            /// at the start of an add sequence.
            /// </summary>
            protected int m_iNewMaterialIndex = -1;
            /// <summary>
            /// Back reference to the owning collection. AddMaterial and ModifyMaterial set it, and
            /// Doc and UpdateReferencedRhinoMaterials rely on it.
            /// </summary>
            internal CFlamingoNXtArMaterials m_materials = null;
            public CArMaterial()
            {
                // New materials take their preview scale from the application settings.
                PreviewScale = Util.AppSettings.DefaultMaterialPrevewScale;
            }
            /// <summary>
            /// Copy constructor. It copies the ID and the collection reference, so the copy matches
            /// the original until the caller assigns a new ID, as AddMaterial does.
            /// </summary>
            public CArMaterial(CArMaterial src)
                : base(src)
            {
                if (src != null)
                {
                    m_guid = src.m_guid;
                    if (src.m_BitmapPreview == null)
                    {
                        m_BitmapPreview = null;
                    }
                    else
                    {
                        // The preview bitmap is cloned rather than shared, so disposing one
                        // material's preview cannot invalidate the other's.
                        m_BitmapPreview = new Bitmap(src.m_BitmapPreview);
                    }

                    m_bUseAdvancedEditor = src.m_bUseAdvancedEditor;
                    m_EditingMaterialFile = src.m_EditingMaterialFile;
                    m_materials = src.m_materials;
                }
                
            }
            /// <summary>
            /// Wraps a plain toolkit material such as a converted legacy one. It gets no ID yet
            /// (AddMaterial assigns one) and opens in the advanced editor.
            /// </summary>
            public CArMaterial(MArMaterial src)
                : base(src)
            {
                m_guid = System.Guid.Empty;
                m_bUseAdvancedEditor = true;
            }
            public CArMaterial(ICArMaterial src)
                : base(src==null || src.GetType()!=typeof(CArMaterial)?null:(CArMaterial)src)
            {
                if (src != null)
                {
                    m_guid = src.ID;
                    // ThumbnailImage always builds a fresh bitmap, and this constructor copies
                    // that again into the new preview.
                    m_BitmapPreview = new Bitmap(src.ThumbnailImage);
                    m_bUseAdvancedEditor = src.UseAdvancedEditor;
                    m_bIsReference = src.IsReference;
                    if (src is CArMaterial)
                        m_materials = ((CArMaterial)src).m_materials;
                }
            }
            /// <summary>
            /// Edit the material
            /// </summary>
            /// <param name="wndParent">The parent window for the edit dialog</param>
            /// <returns></returns>
            public DialogResult Edit(System.Windows.Forms.IWin32Window wndParent)
            {
                // Reference materials come from a referenced file and are read-only, so editing is
                // refused with Abort.
                if (IsReference)
                {
                    MessageBox.Show(FlamingoNXtNet.UI.Localization.LocalizeString("Can not edit a reference material", 210), FlamingoNXtNet.UI.Localization.LocalizeString("Edit Material", 211), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return System.Windows.Forms.DialogResult.Abort;
                }

                if (wndParent == null)
                {
                    wndParent = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
                }

                // The editor forms take the material by ref, so a local copy of this is passed;
                // the forms edit this same instance.
                CArMaterial _this = this;
                bool bGotoSimple = false;
                if (UseAdvancedEditor)
                {
                    System.Windows.Forms.Cursor myCursor = System.Windows.Forms.Cursor.Current;
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    DialogResult dr = System.Windows.Forms.DialogResult.Abort;
                    try
                    {
                        // The wait cursor is shown while the advanced form is built and is
                        // restored before the dialog becomes modal.
                        using (FlamingoNXtMaterialEditorAdvancedForm dlg = new FlamingoNXtMaterialEditorAdvancedForm(ref _this))
                        {
                            System.Windows.Forms.Cursor.Current = myCursor;

                            dr = dlg.ShowDialog(wndParent);
                            bGotoSimple = dlg.UseSimpleForm;
                        }

                        // Garbage collection is forced after the dialog closes to release large
                        // preview and image resources the form held.
                        Util.GarbageCollect();
                        if (dr == DialogResult.OK)
                        {
                            // The user may switch to the simple form from the advanced one. USA
                            // basic materials cannot switch, so they stay advanced.
                            if (bGotoSimple && Template != (int)MArMaterial.kEditorTemplate.kTemplateNone)
                            {
                                UseAdvancedEditor = false;
                                // This returns the simple editor's result, not the advanced
                                // dialog's OK.
                                return EditSimple(wndParent);
                            }
                        }
                    }
                    catch (System.Exception exp)
                    {
                        // If the editor throws, the error is printed and the method returns Abort,
                        // or the advanced result if the dialog had already closed.
                        Util.PrintExceptionMessage(exp);
                    }

                    System.Windows.Forms.Cursor.Current = myCursor;

                    return dr;
                }
                return EditSimple(wndParent);
            }

            /// <summary>
            /// Edit the material using the simple form
            /// </summary>
            /// <param name="wndParent">The parent window for the edit dialog</param>
            /// <returns></returns>
            public DialogResult EditSimple(System.Windows.Forms.IWin32Window wndParent)
            {
                                
                if (IsReference)
                {
                    MessageBox.Show(FlamingoNXtNet.UI.Localization.LocalizeString("Can not edit a reference material", 212), FlamingoNXtNet.UI.Localization.LocalizeString("Edit Material", 213), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return System.Windows.Forms.DialogResult.Abort;
                }

                if (wndParent == null)
                {
                    wndParent = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
                }

                // Opening the simple form records the simple editor as the preferred one until the
                // user switches back to advanced.
                UseAdvancedEditor = false;
                CArMaterial _this = this;
                bool bGotoAdvanced = false;
                DialogResult dr = System.Windows.Forms.DialogResult.Cancel;
                System.Windows.Forms.Form dlg = null;

                System.Windows.Forms.Cursor myCursor = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                delSHOWADVANCEDFORM del = null;
                // The template decides which simple form is used. Each form supplies a delegate
                // that says, after it has closed, whether the user asked for the advanced editor.
                switch (Template)
                {
                    case (int)MArMaterial.kEditorTemplate.kTemplateTextureSet:
                        dlg = new FlamingoNXtMaterialEditorSimpleTextureSetForm(ref _this);
                        if (dlg != null)
                        {
                            del = new delSHOWADVANCEDFORM(((FlamingoNXtMaterialEditorSimpleTextureSetForm)dlg).ShowAdvancedForm);
                        }
                        break;
                    case (int)MArMaterial.kEditorTemplate.kTemplateTextured:
                        dlg = new FlamingoNXtMaterialEditorSimpleTexturedForm(ref _this);
                        if (dlg != null)
                        {
                            del = new delSHOWADVANCEDFORM(((FlamingoNXtMaterialEditorSimpleTexturedForm)dlg).ShowAdvancedForm);
                        }
                        break;
                    case (int)MArMaterial.kEditorTemplate.kTemplateGlossy:
                        dlg = new FlamingoNXtMaterialEditorSimpleGlossyForm(ref _this);
                        if (dlg != null)
                        {
                            del = new delSHOWADVANCEDFORM(((FlamingoNXtMaterialEditorSimpleGlossyForm)dlg).ShowAdvancedForm);
                        }
                        break;
                    default:
                        dlg = new FlamingoNXtMaterialEditorSimpleForm(ref _this);
                        if (dlg != null)
                        {
                            del = new delSHOWADVANCEDFORM(((FlamingoNXtMaterialEditorSimpleForm)dlg).ShowAdvancedForm);
                        }
                        break;
                }

                System.Windows.Forms.Cursor.Current = myCursor;

                if (dlg == null)
                {
                    return System.Windows.Forms.DialogResult.Abort;
                }
                // The form is disposed right after it closes. The delegate taken from it is only
                // read afterwards, so ShowAdvancedForm must not depend on disposed controls.
                dr = dlg.ShowDialog(wndParent);
                dlg.Dispose();
                dlg = null;

                Util.GarbageCollect();

                // The delegate is asked even when the dialog was cancelled, but the answer is only
                // acted on after OK.
                bGotoAdvanced = del != null && del();

                if (dr == DialogResult.OK)
                {
                    if (bGotoAdvanced)
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        bool bGotoSimple = false;
                        try
                        {
                            using (FlamingoNXtMaterialEditorAdvancedForm dlg2 = new FlamingoNXtMaterialEditorAdvancedForm(ref _this))
                            {
                                System.Windows.Forms.Cursor.Current = myCursor;

                                dr = dlg2.ShowDialog(wndParent);
                                bGotoSimple = dlg2.UseSimpleForm;
                            }

                            Util.GarbageCollect();

                            if (System.Windows.Forms.DialogResult.OK == dr)
                            {
                                // The switch back to simple calls EditSimple again, so the user
                                // can toggle between the editors any number of times within one
                                // edit.
                                if (bGotoSimple && Template != (int)MArMaterial.kEditorTemplate.kTemplateNone)
                                {
                                    UseAdvancedEditor = false;
                                    return EditSimple(wndParent);
                                }
                                // The advanced editor stays the preferred editor only when its
                                // dialog closed with OK and no switch back was requested.
                                UseAdvancedEditor = true;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            Util.PrintExceptionMessage(exp);
                        }
                    }
                }
                return dr;
            }
            public Guid ID
            {
                get { return m_guid; }
            }
            public Bitmap BitmapPreview
            {
                get { return m_BitmapPreview; }
                set {
                    // The old preview is disposed before the new bitmap is stored, so the setter
                    // takes ownership of the value. Callers must not dispose a bitmap they have
                    // assigned here.
                    if (m_BitmapPreview != null)
                    {
                        Bitmap b = m_BitmapPreview;
                        m_BitmapPreview = null;
                        b.Dispose();
                        b = null;
                    }
                    m_BitmapPreview = value; 
                }
            }
            public Bitmap GetThumbnailImage(int iWidth, int iHeight)
            {
                // Sizes below 1 pixel cannot be drawn, so null is returned rather than throwing.
                if (iWidth < 1 || iHeight < 1)
                {
                    return null;
                }

                // ThumbnailImage returns a new bitmap owned by this method, so it can be disposed
                // once the scaled copy exists.
                Bitmap b = ThumbnailImage;
                if (b != null)
                {
                    // A thumbnail that already has the requested size is returned unscaled.
                    if (b.Width == iWidth && b.Height == iHeight)
                    {
                        return b;
                    }
                    try
                    {
                        Bitmap bTemp = new Bitmap(iWidth, iHeight, b.PixelFormat);
                        Graphics graph = Graphics.FromImage(bTemp);
                        graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        graph.DrawImage(b, 0, 0, bTemp.Width, bTemp.Height);
                        graph.Dispose();
                        // The unscaled source is disposed only after drawing succeeded. If scaling
                        // throws, the original bitmap is returned at its stored size.
                        b.Dispose();
                        b = bTemp;
                    }
                    catch (System.Exception exp)
                    {
                        Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material GetThumbnailImage general exception", 220));
                    }
               }
                return b;
            }

            public Bitmap ThumbnailImage
            {
               get 
               {
                   Bitmap b = null;
                   // The toolkit only writes thumbnails to files, so the image goes through a
                   // temporary JPEG and is read back from it.
                   string sTemp = ThumbnailIamgeToTempFile();
                   if (sTemp != null && sTemp.Length > 0)
                   {
                       

                       try
                       {
                           Bitmap bTemp = System.Drawing.Image.FromFile(sTemp) as Bitmap;
                           if (bTemp != null)
                           {
                               // The bitmap is copied and the file-backed one disposed, because
                               // Image.FromFile keeps the file locked until disposal and the file
                               // must be deleted next.
                               b = new Bitmap(bTemp);
                               bTemp.Dispose();
                           }
                        File.Delete(sTemp);
                       }
                        catch (System.Exception exp)
                        {
                            Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material GetThumbnailImage general exception", 221));
                       }
                    }
                    //Making sure there is an image to return.
                    if (b == null)
                    {
                        try
                        {
                            b = new Bitmap(50, 50, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            Graphics graph = Graphics.FromImage(b);
                            ArNxtColor col = Color;
                            byte r=0, g=0, bl=0, a=0;
                            col.GetRGBA(ref r,ref g,ref bl, ref a);
                            Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, r,g,bl));
                            graph.FillRectangle(brush, 0, 0, b.Width, b.Height);
                            graph.Dispose();
                            brush.Dispose();
                        }
                        catch (System.Exception exp)
                        {
                            Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material GetThumbnailImage general exception", 222));
                        }
                    }
                    return b; 
                }
                set
                {
                    if (value != null)
                    {
                        // GetTempFileName creates an empty file. The JPEG is written beside it
                        // with ".jpg" appended, and both files are deleted below.
                        string sTempFileName = System.IO.Path.GetTempFileName();
                        if (sTempFileName != null && sTempFileName.Length > 0)
                        {
                            string sTarget = sTempFileName + ".jpg";

                            try
                            {
                                // Images larger than 200 pixels on either side are scaled down to
                                // 200x200 before saving. The aspect ratio is not kept, e.g.
                                // 400x100 becomes 200x200.
                                if (value.Width > 200 || value.Height > 200)
                                {
                                    Bitmap bTemp = null;
                                    Graphics graph = null;
                                    try
                                    {
                                        bTemp = new Bitmap(200, 200, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                                        if (bTemp != null)
                                        {
                                            graph = Graphics.FromImage(bTemp);
                                            if (graph != null)
                                            {
                                                graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                                                graph.DrawImage(value, 0, 0, bTemp.Width, bTemp.Height);
                                            }
                                            bTemp.Save(sTarget, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        }
                                    }
                                    catch (System.Exception exp)
                                    {
                                        Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material GetThumbnailImage general exception", 223));
                                    }
                                    if (graph != null)
                                    {
                                        graph.Dispose();
                                    }
                                    if (bTemp != null)
                                    {
                                        bTemp.Dispose();
                                    }
                                }
                                else
                                {
                                    value.Save(sTarget, System.Drawing.Imaging.ImageFormat.Jpeg);
                                }
                                // SetThumbnail reads the JPEG from disk, so it must run before the
                                // temporary file is deleted below.
                                SetThumbnail(sTarget);
                            }
                            catch (System.Exception exp)
                            {
                                Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material GetThumbnailImage general exception", 224));
                            }
                            if (System.IO.File.Exists(sTarget))
                            {
                                System.IO.File.Delete(sTarget);
                            }
                        }
                        if (System.IO.File.Exists(sTempFileName))
                        {
                            System.IO.File.Delete(sTempFileName);
                        }
                   }
                }
            }

            public string ThumbnailIamgeToTempFile()
            {
                string sResult = null;

                int iHowMany = 0;
                // Thumbnail reports how many thumbnails the material holds; with none, no
                // temporary file is made and null is returned.
                Thumbnail(ref iHowMany);
                if (iHowMany > 0)
                {
                    string sTempFileName = System.IO.Path.GetTempFileName();
                    if (sTempFileName != null && sTempFileName.Length > 0)
                    {
                        string sTemp = sTempFileName + ".jpg";

                        try
                        {
                            // On success the caller owns the returned file and must delete it; on
                            // failure a partly written file is removed here.
                            if (ThumbnailToFile(sTemp))
                            {
                                sResult = sTemp;
                            }
                            else
                            {
                                if (System.IO.File.Exists(sTemp))
                                {
                                    System.IO.File.Delete(sTemp);
                                }
                            }
                        }
                        catch (System.Exception exp)
                        {
                            Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material ThumbnailImageToTempFile general exception", 225));
                        }
                        try
                        {
                            // Only the empty placeholder made by GetTempFileName is deleted; the
                            // ".jpg" result file is kept for the caller.
                            if (System.IO.File.Exists(sTempFileName))
                            {
                                System.IO.File.Delete(sTempFileName);
                            }
                        }
                        catch (System.Exception exp)
                        {
                            Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material ThumbnailImageToTempFile general exception", 226));
                        }
                    }
                }
                return sResult;
            }
            public bool IsReference
            {
                get { return m_bIsReference; }
            }
            public int NewMaterialIndex
            {
                get { return m_iNewMaterialIndex; }
                set { m_iNewMaterialIndex = value; }
            }

            public bool UseAdvancedEditor
            {
               get { return m_bUseAdvancedEditor; }
               set { m_bUseAdvancedEditor = value; }
            }

            /// <summary>
            /// Chunk layout is version 1.0: material ID, advanced-editor flag, then the compressed
            /// XML of the material. ReadDocumentNXt reads these fields in the same order.
            /// </summary>
            public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
            {
                // The name bRead holds the success of the write. EndWrite3dmChunk is called
                // whenever the chunk began, even after an exception, so the archive stays
                // balanced.
                bool bRead = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);
                if (bRead)
                {
                    try
                    {
                        MArXmlWriter writer = new MArXmlWriter();
                        // Write with true serialises into the XML writer. A failed Init or Write
                        // skips the archive fields, but the chunk is still closed.
                        if (null == writer || writer.Init("") < 1 || Write(writer, true) < 1)
                        {
                            bRead = false;
                        }
                        else
                        {
                            int i = 0;
                            IntPtr pBuffer = writer.Close(ref i);
                            // A negative length from Close is treated as 0 so it is never cast to
                            // a huge unsigned value.
                            uint rawLength = (uint)(i > 0 ? i : 0);

                            bRead = archive.WriteUuid(ref m_guid)
                                    && archive.WriteBool(m_bUseAdvancedEditor)
                                    && archive.WriteCompressedBuffer(rawLength, pBuffer);
                        }
                        if (null != writer)
                            writer.Dispose();
                        writer = null;
                    }
                    catch (System.Exception exp)
                    {
                        Util.PrintExceptionMessage(exp);
                    }
                    if (!archive.EndWrite3dmChunk())
                    {
                        bRead = false;
                    }
                }
                return bRead;
            }

            public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, string fileName, IRhinoFileReadOptions options, bool bOpening)
            {
                try
                {
                    int ir = 0;
                    int iv = 0;
                    bool bRead = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref ir, ref iv);
                    if (bRead)
                    {
                    
                        try
                        {
                            // Only major version 1 is parsed. Other versions skip the fields and
                            // rely on EndRead3dmChunk to move past the chunk.
                            if(1 == ir)
                            {
                                byte[] rgByte =null;
                                bool bLegacyByteArray=false;
                                bRead = archive.ReadUuid(ref m_guid)
                                    && archive.ReadBool(ref m_bUseAdvancedEditor)
                                    && archive.ReadCompressedBuffer(out rgByte,out bLegacyByteArray);
                                if(bRead)
                                {
                                    // m_bReadXML records whether the XML stream could be restored;
                                    // the collection only adds materials for which it is true.
                                    m_bReadXML= FromByteArray(rgByte);
                                }
                            }
                        }
                        catch
                        {
                            // A read error is reported without propagating, and EndRead3dmChunk
                            // still runs so later chunks can be read.
                            RhUtil.RhinoApp().Print(FlamingoNXtNet.UI.Localization.LocalizeString("Error reading Flamingo nXt material\n", 227));
                        }

                        if (!archive.EndRead3dmChunk())
                        {
                            bRead = false;
                        }
                    }
                    // Materials read in reference-import mode are marked as references and get a
                    // localized prefix on their name. Editing them is then refused.
                    m_bIsReference= options.Mode(IRhinoFileReadOptions.ModeFlag.ImportReferenceMode);
                    if(m_bIsReference)
                    {
                        Name=FlamingoNXtNet.UI.Localization.LocalizeString("Reference material | ", 228) + Name;
                    }
                    return bRead;
                }
                catch (System.Exception exp)
                {
                    Util.PrintExceptionMessage(exp);
                }
                return false;
            }

            /// <summary>
            /// Updates all rhino materials in the doc with this material
            /// </summary>
            /// <returns>Returns the number of modified materials</returns>
            public int UpdateReferencedRhinoMaterials()
            {
                int r = 0;
                MRhinoDoc doc=RhUtil.RhinoApp().ActiveDoc();
                if(doc!=null && m_materials!=null)
                {
                    // Every live Rhino material linked to this Flamingo material by ID is rebuilt
                    // from the current settings. The document regenerates only when at least one
                    // changed.
                    for(int i = 0; i<doc.m_material_table.MaterialCount();i++)
                    {
                        IRhinoMaterial mat=doc.m_material_table[i];
                        if(mat!=null && !mat.IsDeleted())
                        {
                            CFlamingoNXtArMaterials.CArMaterial mat2=m_materials.MaterialFromOnMaterial(mat) as CFlamingoNXtArMaterials.CArMaterial;
                            if(mat2!=null && mat2.ID==ID)
                            {
                                OnMaterial mat3=new OnMaterial(mat);
                                if(null!=mat3)
                                {
                                    int iIndex=0;
                                    Util.OnMaterialFromArMaterial(ref mat3,out iIndex, mat2,false);
                                    if(doc.m_material_table.ModifyMaterial(mat3, i))
                                    {
                                        r++;
                                    }
                                }
                            }
                        }                    
                    }
                    if(r>0)
                    {
                        doc.Regen();  
                    }
                }
                return r;    
            }
            public CFlamingoNXtArDoc Doc
            {
                get 
                {
                    CFlamingoNXtArDoc d = (m_materials == null ? null : m_materials.Doc);
                    // Falls back to the active document when the material is not in a collection
                    // or the collection has no document.
                    return d == null ? Util.ActiveDoc() : d;
                }
            }

            /// <summary>
            /// defines a method to show the advanced form
            /// </summary>
            /// <returns></returns>
            private delegate bool delSHOWADVANCEDFORM();
        }

        /// <summary>
        /// Resets the material ID used while reading when disposed
        /// </summary>
        private class SaveReadingMaterialId : IDisposable
        {
            /// <summary>
            /// Used in a using block so the reading ID is reset to Guid.Empty even if AddMaterial
            /// throws partway through.
            /// </summary>
            private CFlamingoNXtArMaterials _materials;
            public SaveReadingMaterialId(CFlamingoNXtArMaterials materials)
            {
                _materials = materials;
            }
            public void Dispose()
            {
                _materials.m_GuidReadingMat = Guid.Empty;
            }
        }

        /// <summary>
        /// Interface the CArMaterial type
        /// </summary>
        public interface ICArMaterial : IArMaterial
        {
            /// <summary>
            /// The material's ID
            /// </summary>
            Guid ID { get; }
            /// <summary>
            /// Returns a copy of the preview image (256X256) for this material
            /// </summary>
            Bitmap BitmapPreview { get; }

            /// <summary>
            /// Returns a copy of the bitmap for the material, stretched to the given iWidth and iHeight
            /// </summary>
            /// <param name="iWidth">Desired width of preview image</param>
            /// <param name="iHeight">Desired height of preview image</param>
            /// <returns>Bitmap</returns>
            Bitmap GetThumbnailImage(int iWidth, int iHeight);

           /// <summary>
           /// Returns a copy of the bitmap for the material
           /// </summary>
           Bitmap ThumbnailImage { get; }
           /// <summary>
           /// If true, then the advanced editor dlg is used when editing this material
           /// </summary>
           bool UseAdvancedEditor { get; }
           /// <summary>
           /// Export as a ArMaterial include file
           /// </summary>
           /// <param name="wndParent"></param>
           /// <returns></returns>
           bool Export(IWin32Window wndParent);

           /// <summary>
           /// Export Flamingo nXt Material as an include file
           /// </summary>
           /// <param name="sFileName"></param>
           /// <returns></returns>
           bool Export(string sFileName);

           /// <summary>
           /// The index in m_RhinoDoc.Materials of a new material (or -1 if this is not a new material)
           /// </summary>
           int NewMaterialIndex{get;}

           /// <summary>
           /// true if this material is preceded by "Reference material | "
           /// </summary>
           bool IsReference{get;}
        }
        
        /// <summary>
        /// Handlers of the MaterialAdded event
        /// </summary>
        private static CFlamingoNXtArMaterials.MaterialEventHandler cd;
        /// <summary>
        /// Handlers of the DeletingMaterial event
        /// </summary>
        private static CFlamingoNXtArMaterials.MaterialEventHandler ce;
        /// <summary>
        /// A material was added, the parameter is the new material
        /// </summary>
        public static event MaterialEventHandler MaterialAdded
        {
            // Static events, so handlers hear about adds and deletes in every document's
            // collection, not just one.
            add { cd += value; }
            remove { cd -= value; }
        }
        /// <summary>
        /// A material is to be deleted, the parameter is the material
        /// </summary>
        public static event MaterialEventHandler DeletingMaterial
        {
            add { ce += value; }
            remove { ce -= value; }
        }
        /// <summary>
        /// MaterialEventHandler delegate
        /// </summary>
        /// <param name="material"></param>
        public delegate void MaterialEventHandler(CArMaterial material);
        /// <summary>
        /// MaterialModifiedEventHandler delegate
        /// </summary>
        /// <param name="old_material"></param>
        /// <param name="material"></param>
        public delegate void MaterialModifiedEventHandler(CArMaterial old_material, CArMaterial material);
       
        /// <summary>
        /// A material is modified, the parameters are the old and the new material
        /// </summary>
        public static MaterialModifiedEventHandler MaterialModified;
        /// <summary>
        /// The current document this object is associated with
        /// </summary>
        private CFlamingoNXtArDoc m_doc = null;
        /// <summary>
        /// Locks this object from making changes to the materials 
        /// </summary>
        private bool m_bLocked = false;
        /// <summary>
        /// The material's defined in Rhino
        /// </summary>
        protected List<CArMaterial> m_materials = new List<CArMaterial>();
        /// <summary>
        /// CFlamingoNXtArMaterials
        /// </summary>
        /// <param name="doc">The CFlamingoNXtArDoc this instance is associated with</param>
        public CFlamingoNXtArMaterials(CFlamingoNXtArDoc doc)
        {
            m_doc = doc;
            // The material count at the start of an open is recorded so that remapping after a
            // read only visits materials added by that read.
            MRhinoEventWatcher.BeginOpenDocument += MRhinoEventWatcher_BeginOpenDocument;
        }
        public void Dispose()
        {
            // The handler is removed first so a disposed collection never receives open events.
            MRhinoEventWatcher.BeginOpenDocument -= MRhinoEventWatcher_BeginOpenDocument;
            for (int i = 0, c = m_materials.Count; i < c; i++)
            {
                m_materials[i].Dispose();
            }
            m_materials.Clear();       
        }
        /// <summary>
        /// The CArDoc object that this instance is associated with
        /// </summary>
        public CFlamingoNXtArDoc Doc
        {
            get
            {
                return m_doc;
            }
        }
        /// <summary>
        /// If true, no changes can be made to the material array
        /// </summary>
        public bool Locked
        {
            get { return m_bLocked; }
        }
        public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
        {
            // Collection chunk version 1.1: a legacy-scan flag, a count, then one chunk per
            // material. The minor version 1 tells the reader the flag is present.
            bool bRead = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 1);
            if (bRead)
            {
                List<CArMaterial> list_of_materials = new List<CArMaterial>();
                // The loop bound is doc.Materials.Count, not this list, so it is correct only when
                // doc.Materials is this collection.
                for (int i = 0; i < doc.Materials.Count; i++)
                {
                    if (!m_materials[i].IsReference)
                    {
                        // When only selected objects are written, just the materials listed in
                        // MaterialsToWrite are kept. Reference materials are never saved.
                        if (!FlamingoNXtNetPlugIn.WritingSelectedObjects || (FlamingoNXtNetPlugIn.MaterialsToWrite != null && FlamingoNXtNetPlugIn.MaterialsToWrite.ContainsKey(m_materials[i].ID)))
                        {
                            list_of_materials.Add(m_materials[i]);
                        }
                    }
                }
                // Writes false for the legacy-scan flag, so a file saved here is not scanned for
                // legacy materials again when opened.
                bRead = archive.WriteBool(false) && archive.WriteInt(list_of_materials.Count); 
                if (bRead)
                {
                    // Writing stops at the first material that fails, and the failure is returned
                    // after the chunk is closed.
                    for (int i = 0; i < list_of_materials.Count && bRead != false; i++)
                    {
                        bRead = list_of_materials[i].WriteDocumentNXt(doc, archive, options);
                    }
                }
                if (!archive.EndWrite3dmChunk())
                {
                    bRead = false;
                }
            }
            return bRead;
        }

        private bool ContainsRemapData(IRhinoFileReadOptions options, out bool preRhino5)
        {
            // ContainsRemapData is looked up by reflection because older Rhino read options lack
            // it. Its absence is reported as preRhino5 and treated as no remap data.
            MethodInfo method = options.GetType().GetMethod("ContainsRemapData");
            preRhino5 = (null == method);
            return (null != method && (bool)method.Invoke(options, null));
        }

        private void MRhinoEventWatcher_BeginOpenDocument(MRhinoDoc doc, string filename, bool bMerge, bool bReference)
        {
            m_StartingMaterialIndex = doc.m_material_table.MaterialCount();
        }
        private int m_StartingMaterialIndex = -1;

        /// <summary>
        /// This is the uuid that is used to map old material uuids to new uuids
        /// when reading objects with Flamingo nXt materials in them so that
        /// the material reader can create new uuid's if there is already a
        /// different material with the same uuid defined in the file
        /// </summary>
        Guid m_GuidReadingMat = Guid.Empty;
        public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, string fileName, IRhinoFileReadOptions options, bool bOpening)
        {
            int ir = 0, iv=0;
            bool bRead = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref ir, ref iv);
            if (!bRead)
            {
                return false;
            }
            try
            {
                // Defaults to scanning. Version 1.0 files have no flag and are always scanned,
                // while 1.1 files store the flag.
                m_bScanForLegacyMaterials = true;
                if (bRead && 1 == ir)
                {
                    if(iv>=1)
                    {
                        bRead = archive.ReadBool(ref m_bScanForLegacyMaterials);
                    }
                    int count = 0;
                    bool bInsert = options.Mode(IRhinoFileReadOptions.ModeFlag.InsertMode);
                    bool bImportReference = options.Mode(IRhinoFileReadOptions.ModeFlag.ImportReferenceMode);
                    bool bImport = options.Mode(IRhinoFileReadOptions.ModeFlag.ImportMode);

                    if (bRead)
                    {
                        bRead = archive.ReadInt(ref count);
                    }
                    bool prerhino5;
                    bool containsRemap = ContainsRemapData(options, out prerhino5);
                    Dictionary<Guid, Guid> remap=null;
                    // A remap table is needed when Rhino supplies remap data or when the file is
                    // imported or merged instead of opened, since IDs may then clash with existing
                    // ones.
                    if(containsRemap || !bOpening)
                    {
                        remap=new Dictionary<Guid,Guid>();
                    }
                    for (int i = 0; i < count && bRead != false; i++)
                    {
                        CFlamingoNXtArMaterials.CArMaterial mat = new CArMaterial();
                        bRead = mat.ReadDocumentNXt(doc, archive, fileName, options, bOpening);
                        
                        if (bRead)
                        {
                            // restore material data stream, if any
                            if(mat.m_bReadXML)
                            {
                                using (new SaveReadingMaterialId(this))
                                {
                                    // AddMaterial takes its ID from m_GuidReadingMat, so the ID
                                    // read from the file is kept unless it is replaced below.
                                    m_GuidReadingMat = mat.ID;
                                    // make sure our current material table doesn't contain a material with the same ID
                                    ICArMaterial existing_mat = Material(mat.ID);
                                    if (existing_mat != null)
                                    {
                                        //When reopening the file (because of a revert for instance) we don't want to treat this as a new material but to reuse that which
                                        //we know is already open
                                        if (string.Compare(existing_mat.Name, mat.Name, StringComparison.InvariantCulture) == 0)
                                        {
                                            m_GuidReadingMat = Guid.Empty;
                                            continue;
                                        }
                                        // The same ID with a different name is a clash. The
                                        // incoming material gets a fresh ID, and the old-to-new
                                        // pair is recorded so objects can be rewired.
                                        m_GuidReadingMat = Guid.NewGuid();
                                        if (remap!=null && !remap.ContainsKey(mat.ID))
                                        {
                                            remap.Add(mat.ID, m_GuidReadingMat);
                                        }
                                    }
                                    else if (remap != null)  //not opening so we need to remap the id's
                                    {
                                        // On import, a material whose name already exists is not
                                        // added again; its ID is mapped onto the existing
                                        // material's ID.
                                        int index = MaterialIndex(mat.Name);
                                        if (index >= 0)
                                        {
                                            if (!remap.ContainsKey(mat.ID))
                                            {
                                                remap.Add(mat.ID, m_materials[index].ID);
                                                continue;
                                            }
                                        }
                                    }
                                    AddMaterial((CFlamingoNXtArMaterials.CArMaterial)mat);
                                    m_GuidReadingMat = Guid.Empty;
                                }
                            }
                        }
                    }
                    // remap is only null when there is no remap data and the file is being opened,
                    // so this pass runs for every import or merge.
                    if(containsRemap || remap!=null)
                    {
                        MethodInfo method = options.GetType().GetMethod("ConvertToFileUuid");
                        object[] parameters = new object[] { Guid.Empty };
                        MRhinoDoc rdoc = doc.RhinoDoc;
                        if ((null != rdoc))
                        {
                            int st;
                            int max;
                            // Only Rhino materials added since the open began are visited. A count
                            // of -1, meaning no open event was seen, falls back to scanning from
                            // 0.
                            st = m_StartingMaterialIndex;
                            if (st < 0)
                                st = 0;
                            max = rdoc.m_material_table.MaterialCount();
                            for (int i = st; i < max; i++)
                            {
                                IRhinoMaterial mat = rdoc.m_material_table[i];
                                parameters[0] = mat.m_material_id;
                                // ConvertToFileUuid is also found by reflection. Without it no
                                // material counts as remapped by Rhino and only this collection's
                                // own remap applies.
                                bool containsRemap2 = (null != method && (bool)method.Invoke(options, parameters));  //is the material remapped?
                                Guid id = MaterialGuidFromOnMaterial(mat); //the id of the material embeded in the onmaterial
                                if (containsRemap2)
                                {
                                    if (id != Guid.Empty)
                                    {
                                        OnMaterial om = null;
                                        //we want to set the user string here!  The id is pre-remapped
                                        if (remap != null && remap.ContainsKey(id))
                                        {
                                            om = new OnMaterial(mat);
                                            // Materials Rhino remapped and that have an ID in this
                                            // collection's remap get only their stored user string
                                            // pointed at the new ID.
                                            om.SetUserString(MaterialDataUserStringID, remap[id].ToString());  //set it
                                        }
                                        else if (Util.FlamingoNXt().IsFlamingoUUID(mat.m_plugin_id))
                                        {   //only change the material properties if it really is a Flamingo material
                                            om = new OnMaterial(mat);
                                            int iIndex = 0;
                                            // Otherwise a Flamingo material is rebuilt from the
                                            // material with its current ID; non-Flamingo plug-in
                                            // materials are left unchanged.
                                            Util.OnMaterialFromArMaterial(ref om, out iIndex, Material(id), true);
                                        }
                                        if (om != null)
                                        {
                                            rdoc.m_material_table.ModifyMaterial(om, i);
                                        }
                                    }
                                }
                                else if (id != Guid.Empty && remap != null && remap.ContainsKey(id))  //remap for non-existant materials is always done
                                {
                                    CFlamingoNXtArMaterials.ICArMaterial mm = Material(remap[id]); //the id is pre-remapped
                                    if (mm != null)
                                    {
                                        OnMaterial om = new OnMaterial(mat);
                                        om.SetUserString(MaterialDataUserStringID, mm.ID.ToString());
                                        if (Util.FlamingoNXt().IsFlamingoUUID(mat.m_plugin_id))
                                        {
                                            int iIndex = 0;
                                            Util.OnMaterialFromArMaterial(ref om, out iIndex, mm, true);
                                        }
                                        rdoc.m_material_table.ModifyMaterial(om, i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any exception ends the read early but keeps bRead as it was; the reading ID is
                // cleared so later AddMaterial calls pick fresh GUIDs.
                m_GuidReadingMat = Guid.Empty;
            }

            // The chunk is always closed once begun, even after an exception, so the archive stays
            // positioned for the next chunk.
            if (!archive.EndRead3dmChunk())
            {
                bRead = false;
            }
            return bRead;
        }
        /// <summary>
        /// Returns a material name starting a sPrefix that does not currently a name that exists in RhinoDoc.Materials
        /// </summary>
        /// <param name="sPrefix">The prefix to use such as "New material" which will expand to "New material","New material 2" etc</param>
        /// <returns>The first unused name based on sPrefix</returns>
        public string NewMaterialName(string sPrefix)
        {
            if (sPrefix == null || sPrefix.Length < 1)
            {
                sPrefix = FlamingoNXtNet.UI.Localization.LocalizeString("New Material", 229);
            }
            string sResult = sPrefix;

            int i = 0;
            // Names compare case-insensitively. The suffix starts at 00, so "Wood" becomes "Wood
            // 00", then "Wood 01"; the bare prefix is tried first.
            while (MaterialIndex(sResult) >= 0)
            {
                sResult = string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("{0} {1:d2}", 230), sPrefix, i++);
            }
            return sResult;
        }
        /// <summary>
        /// Adds a material to RhinoDoc.Materials with the default name, see NewMaterialName for details
        /// This function does not show a dlg see AddMaterialWithDlg
        /// </summary>
        /// <returns>Returns null on failure otherwise a pointer to the new material</returns>
        public ICArMaterial AddMaterial()
        {
            CFlamingoNXtArMaterials.CArMaterial mat = null;
            return AddMaterial(mat);
        }
        /// <summary>
        /// Adds a material to RhinoDoc.Materials. This function does not show a dlg see AddMaterialWithDlg
        /// </summary>
        /// <param name="sName">The name of the new material, see NewMaterialName for details</param>
        /// <returns>Returns null on failure otherwise a pointer to the new material</returns>
        public ICArMaterial AddMaterial(string sName)
        {
            CFlamingoNXtArMaterials.CArMaterial mat = new CArMaterial();
            if (mat == null)
            {
                return null;
            }
            mat.Name = sName;
            return AddMaterial(mat);
        }
        /// <summary>
        /// Create a new material, but do not add it to the material list
        /// </summary>
        /// <returns></returns>
        public CFlamingoNXtArMaterials.CArMaterial NewTempMaterial(string sName)
        {
            CFlamingoNXtArMaterials.CArMaterial mat = new CArMaterial();
            if (mat != null)
            {
                mat.Name = NewMaterialName(sName);
                // A temporary material has no ID, so it is not found by Material(Guid) until
                // AddMaterial gives it one.
                mat.m_guid = Guid.Empty;
            }
            return mat;
        }
        /// <summary>
        /// Makes a copy of material id and returns the new ICArMaterial
        /// </summary>
        /// <param name="id">The ID of the material to copy</param>
        /// <returns>Returns null on failure otherwise a pointer to the new material</returns>
        public ICArMaterial CopyMaterial(Guid id)
        {
            if (Guid.Empty != id)
            {
                int index = MaterialIndex(id);                
                if (index >= 0)
                {
                    // The copy keeps the source ID until AddMaterial overwrites it with the
                    // reading ID or a new GUID.
                    CFlamingoNXtArMaterials.CArMaterial mat = new CArMaterial(m_materials[index]);
                    if (mat != null)
                    {   
                        mat.Name = NewMaterialName(string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Copy of {0}", 231), mat.Name));
                        return AddMaterial(mat);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Call this when starting an AddMaterial chain where you want the .NewMaterialIndex property to
        /// be valid for materials that have been added
        /// </summary>
        public void ClearNewMaterialIndex()
        {
            for (int i = 0; i < m_materials.Count; i++)
            {
                m_materials[i].NewMaterialIndex = -1;
            }
        }
        
        
       
        /// <summary>
        /// Adds a material to RhinoDoc.Materials. This function does not show a dlg see AddMaterialWithDlg
        /// </summary>
        /// <param name="mat">The ICArMaterial to add, if null a new material with a generated name will be added</param>
        /// <returns>Returns null on failure otherwise a pointer to the new material</returns>
        public ICArMaterial AddMaterial(CFlamingoNXtArMaterials.CArMaterial mat)
        {
            if (Locked)
            {
                return null;
            }
            // The lock stops re-entrant changes from MaterialAdded handlers; adds, deletes and
            // modifies made while it is set return failure.
            m_bLocked = true;
            if (mat == null)
            {
                mat = new CArMaterial();
                mat.Name = NewMaterialName(null);
            }

            bool bOk = false;
            if (mat != null)
            {
                string sName = mat.Name;
                if (sName == null || sName.Length < 1)
                {
                    mat.Name = NewMaterialName(null);
                }
                else if (MaterialIndex(sName) >= 0)
                {
                    mat.Name = NewMaterialName(sName);
                }
                // During a file read the ID from the file, or its remapped one, is used; otherwise
                // m_GuidReadingMat is empty and a new GUID is made.
                mat.m_guid = m_GuidReadingMat;
                if (Guid.Empty == mat.m_guid)
                {
                    mat.m_guid = Guid.NewGuid();
                }
                // The optional audit only reports a duplicate ID and still adds the material, so
                // two entries can then share one ID.
                if (Util.AppSettings.AuditMaterialTableOnAddMaterial)
                {
                    ICArMaterial mat2=Material(mat.ID);
                    if (mat2 != null)
                    {
                        string s2=string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Attempting to add material \"{0}\" with ID of {1}, the ID is currently in use by material \"{2}\"\nPlease contact tech@teltera.com and let us know", 739), mat.Name, mat.ID, mat2 == null ? "" : mat2.Name);

                        RhUtil.RhinoApp().Print(s2 + "\n");
                        MessageBox.Show(RhUtil.RhinoApp().MainWnd(), s2,
                            FlamingoNXtNet.UI.Localization.LocalizeString("Duplicate Material ID Found", 1141), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                
                int i = m_materials.Count;
                m_materials.Add(mat);
                if (m_materials.Count > i)
                {
                    m_materials[i].m_materials = this;  //Allows us to test for reference materials
                    if (Doc != null)
                    {
                        Doc.SetRhinoDocModifiedFlag(true);
                        if (cd != null)
                        {
                            // MaterialAdded handlers are raised only when the collection has a
                            // document, and they run while the collection is still locked.
                            cd(m_materials[i]);
                        }
                    }
                    bOk = true;
                }
            }
            m_bLocked = false;

            if (bOk)
            {
                return m_materials[m_materials.Count - 1];
            }
            return null;
        }
        /// <summary>
        /// The number of materials in this document
        /// </summary>
        public int Count
        {
            get { return m_materials.Count; }
        }
        /// <summary>
        /// Returns the material with the given ID
        /// </summary>
        /// <param name="id">The ID of the material to retrieve</param>
        /// <returns>ICArMaterail on success, otherwise null</returns>
        public ICArMaterial Material(Guid id)
        {

            if (id != Guid.Empty)
            {
                for (int i = 0; i < m_materials.Count; i++)
                {
                    if (m_materials[i].ID == id)
                    {
                        return m_materials[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the index in m_materials of the given material, or -1 if it's not found
        /// </summary>
        /// <param name="s">Material name to search for</param>
        /// <returns>Index of material on success, otherwise -1</returns>
        public int MaterialIndex(string s)
        {
            if(s==null || s.Length<1)
            {
                return -1;
            }
            for (int i = 0; i < Count; i++)
            {
                // The comparison ignores case, matching NewMaterialName's rule that names differ
                // by more than case.
                if (string.Compare(s, m_materials[i].Name, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the index in m_materials of the given material, or -1 if it's not found
        /// </summary>
        /// <param name="id">The Guid to search for</param>
        /// <returns>Index of material on success, otherwise -1</returns>
        public int MaterialIndex(Guid id)
        {
            if (id != Guid.Empty)
            {
                for (int i = 0; i < m_materials.Count; i++)
                {
                    if (m_materials[i].ID == id)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the the given ICArMaterial or null if the index is out of bounds
        /// </summary>
        /// <param name="iIndex">The desired index of the material to retrieve</param>
        /// <returns>ICArMaterial</returns>
        public ICArMaterial Material(int iIndex)
        {
            if (iIndex >= 0 && iIndex < Count)
            {
                return m_materials[iIndex];
            }
            return null;
        }
        /// <summary>
        /// Deletes the material at the given index
        /// </summary>
        /// <param name="iIndex">The index of the material to delete</param>
        /// <returns>Returns true on success, otherwise false.  Also returns false if an instance of AtcArMaterial.Edit is being exexcuted</returns>
        public bool DeleteMaterial(int iIndex)
        {
            if (Locked)
            {
                return false;
            }

            m_bLocked = true;
            bool bResult = false;
            if (iIndex >= 0 && iIndex < Count)
            {
                // DeletingMaterial is raised before removal, so handlers still see the material in
                // the collection.
                if (ce!=null)
                {
                    ce(m_materials[iIndex]);
                }
                if (Doc != null)
                {
                    Doc.SetRhinoDocModifiedFlag(true);

                    MRhinoDoc doc = Doc.RhinoDoc;
                    // Rhino materials are only unlinked outside a running command. Inside one they
                    // keep their Flamingo plug-in ID and user string.
                    if ((RhUtil.RhinoApp().InCommand() < 1) && (null != doc))
                    {
                        //this is done to "mark" existing objects for undo
                        List<int> li = new List<int>();
                        Guid guidToErase = m_materials[iIndex].ID;
                        Guid fxtId = Util.FlamingoNXt().FlamingoNXtID;
                        // Each non-reference Rhino material that points at the deleted ID is reset
                        // to a plain material, keeping its appearance but losing the Flamingo
                        // link.
                        for (int i = 0, max = doc.m_material_table.MaterialCount(); i < max; ++i)
                        {
                            IRhinoMaterial test = doc.m_material_table[i];
                            if (null != test && !test.IsDeleted() && !test.IsReference() && test.m_plugin_id == fxtId)    //only convert Flamingo materials
                            {
                                Guid id = MaterialGuidFromOnMaterial(test);
                                if (id == guidToErase)
                                {
                                    OnMaterial com=new OnMaterial(test);
                                    com.m_plugin_id = Guid.Empty;
                                    com.SetUserString(MaterialDataUserStringID, "");
                                    doc.m_material_table.ModifyMaterial(com, i);
                                    li.Add(i);
                                }
                            }
                        }
                        if (li.Count > 0 && RhUtil.RhinoApp().InCommand() < 1)
                        {
                            // The script runs only when something was unlinked and still no
                            // command is active, so it never nests inside a command.
                            RhUtil.RhinoApp().RunScript("_NoEcho _FlamingoNXtCausePropertiesToUpdate");
                        }
                    }
                }
                m_materials.RemoveAt(iIndex);

                bResult = true;
            }
            m_bLocked = false;
            return bResult;
        }
        /// <summary>
        /// Deletes the material with the given ID
        /// </summary>
        /// <param name="id">The ID of the material to delete</param>
        /// <returns>Returns true on success, otherwise false</returns>
        public bool DeleteMaterial(Guid id)
        {
            return DeleteMaterial(MaterialIndex(id));
        }
        /// <summary>
        /// Replaces a Flamingo material
        /// </summary>
        /// <param name="mat"> The new ICArMaterial for the material with the given ID</param>
        /// <param name="id">The ID of the material to replace</param>
        /// <returns>Returns true on success, otherwise false</returns>
        public bool ModifyMaterial(CArMaterial mat, Guid id)
        {
            return ModifyMaterial(mat, MaterialIndex(id));
        }
        /// <summary>
        /// Replaces a Flamingo material in m_materials, See ModifyMaterial(int, parms) for details
        /// </summary>
        /// <param name="mat"> The new ICArMaterial for the material at the given index</param>
        /// <param name="iIndex">The index of the material to replace</param>
        /// <returns>Returns true on success, otherwise false</returns>
        public bool ModifyMaterial(CArMaterial mat, int iIndex)
        {
            if (Locked)
            {
                return false;
            }
            if (iIndex<0 || iIndex >= Count)
            {
                return false;
            }
            // Reference materials are read-only; a message is shown and no change is made.
            if (mat.IsReference)
            {
                MessageBox.Show(FlamingoNXtNet.UI.Localization.LocalizeString("Can not edit a reference material", 232), FlamingoNXtNet.UI.Localization.LocalizeString("Edit Material", 233), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }

            m_bLocked = true;

            Guid id=m_materials[iIndex].ID;
            string sNewName = mat.Name;
            if (sNewName == null || sNewName.Length < 1)
            {
                sNewName = NewMaterialName(null);
            }
            else
            {
                int i = MaterialIndex(sNewName);
                if (i >= 0 && i != iIndex)
                {
                    // A clash with a different entry gets a suffixed name; keeping the material's
                    // own name is allowed.
                    sNewName = NewMaterialName(sNewName);
                }
            }
            CArMaterial matOld = m_materials[iIndex];
            // The stored entry is a copy of mat, so changes the caller makes to mat later do not
            // reach the collection.
            m_materials[iIndex] = new CArMaterial(mat);
            m_materials[iIndex].Name=sNewName;
            // The replaced entry keeps the old ID whatever mat holds, so Rhino materials linked by
            // ID stay linked.
            m_materials[iIndex].m_guid = id;
            m_materials[iIndex].m_materials = this;
            if (Doc != null)
            {
                Doc.SetRhinoDocModifiedFlag(true);
            }
            if (MaterialModified!=null)
            {
                MaterialModified(matOld,m_materials[iIndex]);
            }
            // The lock is released before the referenced Rhino materials are updated, so that step
            // runs with the collection unlocked.
            m_bLocked = false;
            if (Doc != null)
            {
                Doc.ModifiedFlags.SetMaterialFlags(true);
            }
            m_materials[iIndex].UpdateReferencedRhinoMaterials();
            return true;
        }

        /// <summary>
        /// Flamingo material data user string identifier
        /// </summary>
        static public string MaterialDataUserStringID
        {
            // Key of the user string on a Rhino material that stores the linked Flamingo
            // material's ID. Changing it breaks the link in files already saved.
            get { return "FlamingoNXtMaterialID_25681E97-674F-4dc5-9D6B-38015458778B"; }
        }


        /// <summary>
        /// Get the Flamingo material's ID from the Flamingo nXt material
        /// </summary>
        /// <param name="onmat">The Rhino Material</param>
        /// <returns></returns>
        public Guid MaterialGuidFromOnMaterial(IOnMaterial onmat)
        {
            Guid id = Guid.Empty;

            try
            {
                if (null != onmat && Util.FlamingoNXt().FlamingoNXtID == onmat.m_plugin_id)
                {
                    string sId = "";
                    // The ID in the user string comes first. A string that is not a valid GUID
                    // throws, is printed, and the name lookup below is used instead.
                    if (onmat.GetUserString(MaterialDataUserStringID, ref sId))
                    {
                        return new Guid(sId);
                    }
                }
            }
            catch (System.Exception exp)
            {
                Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material MaterialFromOnMaterial general exception", 234));
            }

            try
            {
                ICArMaterial mat = null;
                if (null != onmat && Util.FlamingoNXt().FlamingoNXtID == onmat.m_plugin_id)
                {
                    // Falls back to matching the Rhino material's name, for materials without the
                    // ID user string. An unknown name gives index -1, then null, then Guid.Empty.
                    mat = Material(MaterialIndex(onmat.m_material_name));
                }
                if (mat != null)
                {
                    id = mat.ID;
                }
            }
            catch (System.Exception exp)
            {
                Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material MaterialFromOnMaterial general exception",12));
            }
            return id;    
        }
        /// <summary>
        /// Get the Flamingo material from the Flamingo nXt material
        /// </summary>
        /// <param name="onmat">The Rhino Material</param>
        /// <returns></returns>
        public ICArMaterial MaterialFromOnMaterial(IOnMaterial onmat)
        {
            CFlamingoNXtArMaterials.ICArMaterial ret = null;
            try
            {
                ret = Material(MaterialGuidFromOnMaterial(onmat));
            }
            catch
            {
            }
            return ret;
        }
        
        /// <summary>
        /// Assign a Flamingo material to objects
        /// </summary>
        /// <param name="idMaterial">The ID of the material from Material table, use AddMaterial to retrieve this ID</param>
        /// <param name="bAssignToObjectsLayer">true to assign to object's layer</param>
        /// <param name="bQuietly">true to not add undo to entries</param>
        public int AssignFlamingonXtMaterialToSelectedObjects(Guid idMaterial, bool bAssignToObjectsLayer, bool bQuietly)
        {
            int r = 0;
            MRhinoObjectIterator onoi = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.normal_objects); //Use C# iterator
            onoi.EnableSelectedFilter(true);
            foreach (MRhinoObject obj in onoi)
            {
                // The layer and quiet arguments are not passed on; every selected object is
                // assigned with false for both.
                if(AssignFlamingonXtMaterialToObject(idMaterial, obj, false, false))
                {
                    r++;
                }
            }
            return r;
        }
        /// <summary>
        /// Assign a Flamingo material to an object reference
        /// </summary>
        /// <param name="idMaterial">The ID of the material from Material table, use AddMaterial to retrieve this ID</param>
        /// <param name="obj_ref">A valid obj_ref that has been allocated by a call to NewRhinoObjRef()</param>
        /// <param name="bAssignToObjectsLayer">true to assign to object's layer</param>
        /// <param name="bQuietly">true to not add undo to entries</param>
        public bool AssignFlamingonXtMaterialToObject(Guid idMaterial, IRhinoObjRef obj_ref, bool bAssignToObjectsLayer, bool bQuietly)
        {
            return (null != obj_ref && AssignFlamingonXtMaterialToObject(idMaterial, obj_ref.Object(), bAssignToObjectsLayer, bQuietly));
        }

        /// <summary>
        /// Assign a Flamingo nXt material to an object
        /// </summary>
        /// <param name="idMaterial">The ID of the material from Material table, use AddMaterial to retrieve this ID</param>
        /// <param name="pObj">The object to assign to</param>
        /// <param name="bAssignToObjectsLayer">true to assign to object's layer</param>
        /// <param name="bQuietly">true to not add undo to entries</param>
        public bool AssignFlamingonXtMaterialToObject(Guid idMaterial, IRhinoObject pObj, bool bAssignToObjectsLayer, bool bQuietly)
        {
            int iMatIndex = MaterialIndex(idMaterial); 
            if (iMatIndex < 0)
            {
                return false;
            }
            if ((null != pObj) && Util.ObjectIsRenderable(pObj))
            {
                MRhinoDoc rhinodoc = pObj.Document();
                if (null != rhinodoc)
                {
                    IRhinoObjectAttributes attrs = pObj.Attributes();
                    CArMaterial mat = m_materials[iMatIndex];
                    if (null!=mat)
                    {
                        bool bRedraw = true;
                        int iIndex = 0;

                        int ion = attrs.m_material_index;
                        // Only an index of 0 or below takes this branch, and the test against the
                        // count is then always true. Such objects get a new Rhino material built
                        // from the default.
                        if (ion <= 0 && ion < rhinodoc.m_material_table.MaterialCount())
                        {
                            OnMaterial matNew = new OnMaterial(RhUtil.RhinoApp().AppSettings().DefaultMaterial());
                            matNew.SetUserString(MaterialDataUserStringID,idMaterial.ToString());   

                            matNew.m_material_name = mat.Name;
                            matNew.m_plugin_id = Util.FlamingoNXt().FlamingoNXtID;
                            Util.OnMaterialFromArMaterial(ref matNew, out iIndex, mat, true);

                            ion = rhinodoc.m_material_table.AddMaterial(matNew);
                        }
                        else
                        {   // invoke the command to update the standard rhino material
                            // For a positive index, the object's existing Rhino material is
                            // changed in place, so other objects that share it change too.
                            OnMaterial matNew = new OnMaterial(rhinodoc.m_material_table[ion]);
                            matNew.SetUserString(MaterialDataUserStringID, idMaterial.ToString());
                            matNew.m_material_name = mat.Name;
                            matNew.m_plugin_id = Util.FlamingoNXt().FlamingoNXtID;
                            Util.OnMaterialFromArMaterial(ref matNew, out iIndex, mat, true);

                            rhinodoc.m_material_table.ModifyMaterial(matNew, ion, bQuietly);
                        }

                        // Attributes are only rewritten when the object does not already use its
                        // own material at this index, which avoids a needless undo record.
                        if ((IOn.object_material_source.material_from_object != attrs.MaterialSource()) || (attrs.m_material_index != ion))
                        {
                            MRhinoObjectAttributes rattr = new MRhinoObjectAttributes(attrs);
                            rattr.m_material_index = ion;
                            rattr.SetMaterialSource(IOn.object_material_source.material_from_object);

                            MRhinoObjRef objref = new MRhinoObjRef(pObj);
                            if (null != objref)
                            {
                                bRedraw = rhinodoc.ModifyObjectAttributes(objref, rattr, bQuietly);
                            }
                        }

                        // The document is redrawn even when the attribute change failed; the
                        // return value reports that failure.
                        rhinodoc.Redraw();
                        return bRedraw;
                    }
                    else
                    {
                        //If the material the object had is being deleted then just reset the index and clean up an old Flamingo material definition.
                        if (attrs.m_material_index >= 0 && attrs.m_material_index < rhinodoc.m_material_table.MaterialCount())
                        {
                            OnMaterial matNew = new OnMaterial(rhinodoc.m_material_table[attrs.m_material_index]);
                            if (matNew.m_plugin_id == Util.FlamingoNXt().FlamingoNXtID)
                            {
                                matNew.m_material_name = "";
                                matNew.m_plugin_id = Guid.Empty;
                                bool result = rhinodoc.m_material_table.ModifyMaterial(matNew, attrs.m_material_index, bQuietly);
                                if (result)
                                {
                                    rhinodoc.Redraw();
                                }
                                return result;
                            }
                        }
                    }
                }
            }    
            return false;
        }

        /// <summary>
        /// Assign a Flamingo nXt material to a layer
        /// </summary>
        /// <param name="idMaterial">The ID of the material from Material table, use AddMaterial to retrieve this ID</param>
        /// <param name="iLayer">The index of a layer to assign to</param>
        /// <param name="bQuietly">true to not add undo to entries</param>
        public bool AssignFlamingonXtMaterialToLayer(Guid idMaterial, int iLayer, bool bQuietly)
        {
            // The layer index is checked against the collection's document, but the layer overload
            // then works on the active Rhino document.
            if (Doc==null || iLayer < 0 || iLayer >= Doc.RhinoDoc.m_layer_table.LayerCount())
            {
                return false;
            }
            return AssignFlamingonXtMaterialToLayer(idMaterial, Doc.RhinoDoc.m_layer_table[iLayer], bQuietly);
        }
        /// <summary>
        /// Assign a Flamingo nXt material to a layer
        /// </summary>
        /// <param name="idMaterial">The ID of the material from Material table, use AddMaterial to retrieve this ID</param>
        /// <param name="layer">The layer to assign to</param>
        /// <param name="bQuietly">true to not add undo to entries</param>
        public bool AssignFlamingonXtMaterialToLayer(Guid idMaterial, IRhinoLayer layer, bool bQuietly)
        {
            int iMatIndex = MaterialIndex(idMaterial);
            if (iMatIndex < 0)
            {
                return false;
            }
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (null != doc)
            {
                bool bFlagToRedraw = false;
                CArMaterial mat = m_materials[iMatIndex];
                if (null != mat)
                {
                    int iLayer = layer.LayerIndex();
                    if (iLayer >= 0 && iLayer < doc.m_layer_table.LayerCount())
                    {
                        int iVal = 0;
                        int iMat = layer.RenderMaterialIndex();
                        // A layer without a render material gets a new Rhino material and then
                        // points at it. If modifying the layer fails, the added material is left
                        // unused and false is returned.
                        if (iMat < 0)
                        {
                            OnMaterial matNew = new OnMaterial(RhUtil.RhinoApp().AppSettings().DefaultMaterial());
                            Util.OnMaterialFromArMaterial(ref matNew, out iVal, mat, true);
                            matNew.m_plugin_id = Util.FlamingoNXt().FlamingoNXtID;
                            matNew.SetUserString(MaterialDataUserStringID, idMaterial.ToString());   
                            
                            matNew.m_material_name = mat.Name;

                            iMat = doc.m_material_table.AddMaterial(matNew);
                            if (iMat >= 0)
                            {
                                OnLayer matNewLayer = new OnLayer(layer);
                                matNewLayer.SetRenderMaterialIndex(iMat);

                                if (doc.m_layer_table.ModifyLayer(matNewLayer, iLayer))
                                {
                                    bFlagToRedraw = true;
                                }
                            }
                        }
                        else
                        {   // invoke the command to update the standard rhino material
                            // An existing layer material is changed in place, which also affects
                            // any objects and layers that share it.
                            OnMaterial matNew = new OnMaterial(doc.m_material_table[iMat]);
                            Util.OnMaterialFromArMaterial(ref matNew, out iVal, mat, true);
                            matNew.m_plugin_id = Util.FlamingoNXt().FlamingoNXtID;
                            matNew.SetUserString(MaterialDataUserStringID, idMaterial.ToString());   
                            matNew.m_material_name = mat.Name;
                            if (doc.m_material_table.ModifyMaterial(matNew, iMat))
                            {
                                bFlagToRedraw = true;
                            }
                            
                        }
                    }
                }
                if (bFlagToRedraw)
                {
                    doc.Redraw();
                    return true;
                }
            }
            return false;
        }
        private bool m_bScanForLegacyMaterials = true;

        /// <summary>
        /// Adds legacy material if it does not already exist in this Materials
        /// </summary>
        /// <param name="ion_mat"></param>
        public ICArMaterial AddLegacyMaterialCheck(IOnMaterial ion_mat)
        {
            ICArMaterial ret = null;
            // Only materials from older Flamingo plug-ins that carry a name and a library are
            // converted; materials already owned by this plug-in are skipped.
            if (Util.FlamingoNXt().IsFlamingoUUID(ion_mat.m_plugin_id) &&
                Util.FlamingoNXt().FlamingoNXtID!=ion_mat.m_plugin_id && //no need to add our own materials
                                   !string.IsNullOrEmpty(ion_mat.m_material_name) &&
                                   !string.IsNullOrEmpty(ion_mat.m_flamingo_library) &&   
							       Util.Toolkit() != null
                                   )
            {
                bool bReleaseAfterUse=false;
                MArMaterial mat1 = Util.ConvertOldMaterial(ion_mat, this , out bReleaseAfterUse);
                // A converted material is only added when no material with that name exists yet,
                // so repeated scans do not duplicate it.
                if (mat1 != null && MaterialIndex(mat1.Name)<0)
                {
                    int i = 0;
                    mat1.Thumbnail(ref i);

                    CArMaterial mat2=new CArMaterial(mat1);
                    if (mat2 != null)
                    {
                        Bitmap bmp = null;
                        Graphics graph = null;
                        Brush brush = null;
                        try
                        {
                            // The converted material gets a 190x190 thumbnail filled with its
                            // colour, since it has no rendered preview.
                            bmp = new Bitmap(190, 190, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            if (bmp != null)
                            {
                                graph = Graphics.FromImage(bmp);
                                if (graph != null)
                                {
                                    graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                    graph.Clear(Util.ArNxtColorToColor(mat2.Color, 255));
                                    graph.Dispose();
                                    // The ThumbnailImage setter writes the bitmap to a file and
                                    // stores it in the material, so the bitmap can be disposed
                                    // right after.
                                    mat2.ThumbnailImage=bmp;
                                    graph = null;
                                }
                                bmp.Dispose();
                                bmp = null;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            Util.PrintExceptionMessage(exp,FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo material AddLegacyMaterialCheck general exception", 235));

                            if (brush != null)
                            {
                                brush.Dispose();
                            }
                            brush = null;
                            if (graph != null)
                            {
                                graph.Dispose();
                            }
                            graph = null;
                            if (bmp != null)
                            {
                                bmp.Dispose();
                            }
                            bmp = null;
                        }
                        // The material is added even when the thumbnail could not be made.
                        ret = AddMaterial(mat2);
                    }                 
                }
                if (null != mat1)
                {
                    // Only releases mat1 when ConvertOldMaterial says the caller owns it.
                    if (bReleaseAfterUse)
                        mat1.Dispose();
                }
                mat1 = null;
            }
            return ret;
        }

        /// <summary>
        /// Scans all of Rhino's materials for Flamingo nXt materials that are not in this table and adds them
        /// </summary>
        /// <returns>Returns the number of materials added</returns>
        public int ScanForLegacyMaterials()
        {
            int r = 0;
            if (m_bScanForLegacyMaterials)
            {
                // The flag is cleared before the scan, so the scan runs at most once until a
                // document read sets the flag again.
                m_bScanForLegacyMaterials = false;
                MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
                if (null != doc)
                {
                    for (int i = 0; i < doc.m_material_table.MaterialCount(); i++)
                    {
                        IRhinoMaterial mat = doc.m_material_table[i];
                        if (mat != null && !mat.IsDeleted())
                        {
                            if (AddLegacyMaterialCheck(mat) != null)
                            {
                                r++;
                            }
                        }
                    }
                }
            }
            return r;
        }
    }
}
