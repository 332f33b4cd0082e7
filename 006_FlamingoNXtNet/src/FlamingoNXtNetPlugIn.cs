using System;
using System.Windows.Forms;
using System.Collections.Generic;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.UI;

namespace FlamingoNXtNet
{
    ///<summary>
    /// The only instance of this .NET plug-in.
    ///</summary>
    public class FlamingoNXtNetPlugIn : MRhinoUtilityPlugIn
    {
        /// <summary>
        /// Static state shared with the document writers. It is only meaningful during a
        /// WriteDocument call, which resets it on exit.
        /// </summary>
        private static bool   m_bWritingSelectedObjects;
        private static Dictionary<Guid, CFlamingoNXtArMaterials.ICArMaterial> m_MaterialsToWrite;

        ///<returns>
        ///Plug-in Id which can also be retrieved by Guid.
        ///</returns>
        public override Guid PlugInID()
        {
            return Util.FlamingoNXt().FlamingoNXtID;
        }

        ///<returns>
        ///Plug-in name.
        ///</returns>
        public override string PlugInName()
        {
            return "Flamingo nXt";
        }

        ///<summary>
        ///Support for non-.NET scripting tools.
        ///</summary>
        ///<param name="iid"></param>
        ///<returns></returns>
        public override object GetPlugInObjectInterface(ref Guid iid)
        {
            return new FlamingoNXtScript.FNSApp();
        }

        ///<summary>
        ///Current Flamingo version.
        ///</summary>
        ///<returns></returns>
        public override String PlugInVersion()
        {
            // These preset values are overwritten by the out parameters and only serve to satisfy
            // definite assignment.
            int ma = 3;  
            int mi = 0;
            int re = 0;
            int bld = 0;

            FlamingoNXtBuild.AssemblyVersion(out ma, out mi, out re, out bld);

            return String.Format("{0}.{1}.{2}.{3}", ma, mi, re, bld);
        }

        private void PrintLoadingMessage()
        {
            String sVersion = String.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Loading Flamingo nXt Version {0}", 615), PlugInVersion());

            String sMon, sDay, sYear;

            FlamingoNXtBuild.GetCompileDate(out sYear, out sMon, true, out sDay);

            RhUtil.RhinoApp().Print(String.Format(FlamingoNXtNet.UI.Localization.LocalizeString("{0}, Date Built {1}-{2}-{3}\n", 808), sVersion, sDay, sMon, sYear));
        }

        /// <summary>
        /// Plug in load callback. This method is called by when Rhino loads
        /// the plug-in and is called before all other functions.  This callback
        /// is optional, but is always called if it exists.
        /// </summary>
        /// <returns>
        /// Return 1 to indicate success
        /// Return 0 to prevent Rhino from loading the plug-in
        /// Return -1 to tell Rhino to remove the plug-in.
        /// The definition of success depends on the meaning of your plug-in.
        /// </returns>
        public override int OnLoadPlugIn()
        {
            PrintLoadingMessage();

            // See if it is time to check for automatic updates
            FlamingoNXtUpdates.AutoCheckForUpdates();

            return CFlamingoNXtNetApp.App.OnLoadPlugIn(this);
        }

        /// <summary>
        /// Saves Flamingo options to the profile defined by
        /// section and RhinoAppParameters.InstallPath().
        /// This is a class of MRhinoFileProfileContext
        /// </summary>
        /// <param name="lpszSection"></param>
        public override void SaveProfile(string lpszSection, ref MRhinoProfileContext pc)
        {
            CFlamingoNXtNetApp.App.SaveProfile(lpszSection, ref pc);
        }

        ///<summary>
        ///Always false.
        ///</summary>
        public static bool InOnSetCurrentRenderPlugIn { get { return false; } }

        /// <summary>
        /// Plug-in unload callback.  This callback is optional.
        /// If it exists, it will be called before the plug-in library
        /// is unloaded by Rhino.
        /// </summary>
        public override void OnUnloadPlugIn()
        {
            CFlamingoNXtNetApp.App.OnUnloadPlugIn();
        }

        /// <summary>
        /// Determines if the plugin wants Rhino to call its
        /// WriteDocument() function for the specified document
        /// The plug-in is not required to understand IRhinoFileWriteOptions,
        /// but it will receive the options object in WriteDocument() if it
        /// can understand it.
        /// </summary>
        /// <returns>
        /// True to request a call to WriteDocument() to write managed
        /// data into the document.
        /// </returns>
        public override bool CallWriteDocument(IRhinoFileWriteOptions options)
        {
            return (null != Util.ActiveDoc());
        }

        ///<summary>
        ///True while only the selected objects are being written.
        ///</summary>
        public static bool WritingSelectedObjects
        {
            get { return m_bWritingSelectedObjects; }
        }

        ///<summary>
        ///Materials of the selected objects being written.
        ///</summary>
        public static Dictionary<Guid, CFlamingoNXtArMaterials.ICArMaterial> MaterialsToWrite
        {
            get { return m_MaterialsToWrite; }
        }

        ///<summary>
        ///Called By Rhino
        ///<para>This is where nXt File Chunk writing occurs</para>
        ///<returns>
        ///Indicates Whether writing the document was successful
        ///</returns>
        ///</summary>
        public override bool WriteDocument(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
        {
            // Any exception turns into a false return, and the finally-style cleanup below still
            // runs.
            bool bRc = false;

            try
            {
                CFlamingoNXtArDoc fdoc = Util.ActiveDoc();
               
                // In selected-only saves, the materials used by the selected objects are collected
                // first, so the document writer can restrict itself to MaterialsToWrite.
                m_bWritingSelectedObjects = options.Mode(IRhinoFileWriteOptions.ModeFlag.SelectedMode);

                if(m_bWritingSelectedObjects)
                {
                    m_MaterialsToWrite = new Dictionary<Guid, CFlamingoNXtArMaterials.ICArMaterial>();

                    Guid ID = PlugInID();

                    MRhinoObjectIterator it = new MRhinoObjectIterator(doc, IRhinoObjectIterator.object_state.normal_objects);

                    MRhinoObject pObject = it.First();

                    while(null != pObject)
                    {
                        if(pObject.IsSelected() > 0)
                        {
                            CFlamingoNXtArMaterials.ICArMaterial pMaterial = fdoc.Materials.MaterialFromOnMaterial(pObject.ObjectMaterial(ref ID));

                            if(null != pMaterial)
                            {
                                if(null != m_MaterialsToWrite)
                                {
                                    // Several objects can share one material, so each ID is added
                                    // once.
                                    if(!m_MaterialsToWrite.ContainsKey(pMaterial.ID))
                                    {
                                        m_MaterialsToWrite.Add(pMaterial.ID, pMaterial);
                                    }
                                }
                            }

                        }

                        pObject = it.Next();
                    }
                }

                // This major/minor header is what ReadDocument checks. Only major 3 is parsed
                // back.
                bRc = (archive.WriteInt(3) && archive.WriteInt(0));

                if (bRc)
                {
                    // Main chunk version 1 wraps an anonymous chunk. ReadDocumentNXt only descends
                    // into the inner chunk when the major is 1.
                    bRc = archive.BeginWrite3dmChunk(Util.FL_TCODE_MAIN_CHUNCK, 1, 0);

                    if (!bRc)
                    {
                        return bRc;
                    }

                    bRc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);

                    if (bRc)
                    {
                        // This flag tells the reader whether Flamingo data follows. It tests doc,
                        // but the data is only written when fdoc is non-null, so a true flag can
                        // precede no payload.
                        archive.WriteBool(null != doc);

                        if (null != fdoc)
                        {
                            bRc = fdoc.WriteDocumentNXt(archive, options);
                        }

                        // Every chunk that was begun is ended even after a write failure, so that
                        // the archive's chunk nesting stays balanced.
                        if (!archive.EndWrite3dmChunk())
                        {
                            bRc = false;
                        }
                    }

                    if (!archive.EndWrite3dmChunk())
                    {
                        bRc = false;
                    }
                }
            }
            catch (System.Exception)
            {

            }

            // Resets the static selection state on every path, including after an exception, so
            // later saves do not see stale materials.
            m_bWritingSelectedObjects = false;

            if (null != m_MaterialsToWrite)
            {
                m_MaterialsToWrite.Clear();
            }

            m_MaterialsToWrite = null;
            return bRc;
        }

        /// <summary>
        /// Called by Rhino whenever a file is being read.
        /// </summary>
        /// <param name="archive"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override bool ReadDocument(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options)
        {
            CFlamingoNXtArDoc fdoc = Util.ActiveDoc();

            if (null == fdoc)
            {
                return false;
            }

            int iMajorVersion = 0;
            int iMinorVersion = 0;

            bool bRc = archive.ReadInt(ref iMajorVersion) && archive.ReadInt(ref iMinorVersion);

            if (!bRc)
            {
                return bRc;
            }

            // Other major versions are skipped and bRc stays true, so Rhino treats the read as
            // successful.
            if (iMajorVersion == 3)
            {
                bRc = ReadDocumentNXt(doc, fdoc, archive, doc.GetTitle(), options);
            }

            return bRc;
        }

        /// <summary>
        /// NXt chunk reading.
        /// </summary>
        /// <param name="fdoc"></param>
        /// <param name="archive"></param>
        /// <param name="fileName"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private bool ReadDocumentNXt(MRhinoDoc RhDoc, CFlamingoNXtArDoc fdoc, OnBinaryArchive archive, string fileName, IRhinoFileReadOptions options)
        {
            int major = 0;
            int minor = 0;

            bool bRc = archive.BeginRead3dmChunk(Util.FL_TCODE_MAIN_CHUNCK, ref major, ref minor);

            if (!bRc)
            {
                return bRc;
            }

            bool bFileContainsFlamingoData = false;

            // An unknown main-chunk version is not parsed. The outer chunk is still ended, which
            // lets the archive skip its contents.
            if (major == 1)
            {
                major = minor = 0;

                bRc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref major, ref minor);

                if (bRc)
                {
                    bRc = archive.ReadBool(ref bFileContainsFlamingoData);

                    if (bRc)
                    {
                        if (bFileContainsFlamingoData)
                        {
                            bRc = fdoc.ReadDocumentNXt(archive, fileName, options);
                        }

                        if (!archive.EndRead3dmChunk())
                        {
                            bRc = false;
                        }
                    }
                }
            }

            // Always paired with the BeginRead3dmChunk above, whatever the inner chunk did.
            if (!archive.EndRead3dmChunk())
            {
                bRc = false;
            }

            bool bOpening = false;

            // bOpening is true only for Open or New reads that carried Flamingo data, so imports
            // and empty chunks report false.
            if (bFileContainsFlamingoData)
            {
                if (options.Mode(IRhinoFileReadOptions.ModeFlag.OpenMode) || options.Mode(IRhinoFileReadOptions.ModeFlag.NewMode))
                {
                    bOpening = true;
                }
            }

            // Raised even when reading failed, which lets listeners run their cleanup.
            Util.FireFlamingoDocumentReadCompletedEvent(fdoc, bOpening, RhDoc, options);

            return bRc;
        }

        ///<summary>
        /// @flamingo adds no pages to the Document Properties
        /// dialog of Rhinoceros.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="hwndParent"></param>
        /// <param name="pages"></param>
        public override void AddPagesToDocumentPropertiesDialog(MRhinoDoc doc,
                                                                IWin32Window hwndParent,
                                                                List<MRhinoOptionsDialogPage> pages)
        {
        }

        /// <summary>
        /// This allows @flamingo to put its own property sheets
        /// up when choosing Options from Rhinoceros File->Properties menus.
        /// </summary>
        /// <param name="hwndParent"></param>
        /// <param name="pages"></param>
        public override void AddPagesToOptionsDialog(IWin32Window hwndParent, List<MRhinoOptionsDialogPage> pages)
        {
            // The options page only appears while Flamingo is the current renderer.
            if (Util.FlamingoNXt().IsCurrentRenderPlugIn())
            {
                pages.Add(new CFlamingoNXtOptionsPage(hwndParent));
            }
        }

        ///<summary>
        ///This allows @flamingo to put its own property sheets
        ///up when choosing object properties on an object selected
        ///in Rhino.
        ///<see cref="CFlamingoNXtObjectPropertiesPage"/>
        ///<see cref="CFlamingoNXtLightPropertiesPage"/>
        ///<see cref="CFlamingoNXtDecalsPage"/>
        ///</summary>
        ///<param name="pages"></param>
        public override void AddPagesToObjectPropertiesDialog(List<MRhinoObjectPropertiesDialogPage> pages)
        {
            pages.Add(new CFlamingoNXtObjectPropertiesPage());
            pages.Add(new CFlamingoNXtLightPropertiesPage());
            pages.Add(new CFlamingoNXtDecalsPage());
        }
    }
}
