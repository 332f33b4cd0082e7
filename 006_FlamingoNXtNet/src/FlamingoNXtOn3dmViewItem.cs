using System;
using System.Collections.Generic;
using System.Linq;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    /// <summary>Item class to stock Rhion doc view information</summary>
    public class FlamingoNXtOn3dmViewItem
    {
        /// <summary>Compares two objects and orders them FlamingoNXtOn3dmViewItem name wise.</summary>
        private class FlamingoNXtOn3dmViewItemSorter : IComparer<FlamingoNXtOn3dmViewItem>
        {
            public int Compare(FlamingoNXtOn3dmViewItem x, FlamingoNXtOn3dmViewItem y)
            {
                // A null item orders before any non-null one; two nulls are equal.
                if (x == null && y == null)
                    return 0;
                else if (x == null)
                    return -1;
                else if (y == null)
                    return 1;
                else
                    return (x.ViewDisplayName.CompareTo(y.ViewDisplayName));
            }
        }

        private string m_sName;
        private bool m_bNamedView;
        /// <summary>
        /// Holds the viewport id of the view the item was built from; GetView uses it only for
        /// standard views.
        /// </summary>
        private Guid m_Guid = Guid.Empty; // Viewport ID - set at creation time...

        /// <summary>Creates an item from a Rhino view.</summary>
        /// <param name="v">The IOn3dmView to interogate.</param>
        /// <param name="bNamedView">Wether the view is a named view or not.</param>
        public FlamingoNXtOn3dmViewItem(IOn3dmView v, bool bNamedView)
        {
            m_bNamedView = bNamedView;
            m_Guid = v.m_vp.ViewportId();
            m_sName = v.m_name;
        }

        /// <summary>Builds a FlamingoNXtOn3dmViewItem list based on open Rhino window. The collection includes nameless perspective and 2d views as well a named views.</summary>
        /// <param name="doc">The MRhinoDoc in question.</param>
        /// <param name="bIncludeNamedViews">True if we want to include named views as well as regular views.</param>
        /// <returns>A list of FlamingoNXtOn3dmViewItem.</returns>
        static public List<FlamingoNXtOn3dmViewItem> BuildViewList(MRhinoDoc doc, bool bIncludeNamedViews)
        {
            List<FlamingoNXtOn3dmViewItem> list = null;

            try
            {
                if (doc != null)
                {
                    list = new List<FlamingoNXtOn3dmViewItem>();

                    if (list != null)
                    {
                        MRhinoView[] views = null;
                        doc.GetViewList(ref views, true, false);
                        if (views != null)
                        {
                            for (int i = 0; i < views.Length; i++)
                            {
                                MRhinoView v = views[i];
                                if (v.RhinoViewType() == IRhinoView.rhino_view_type.standard_view)
                                {
                                    if (v.MainViewport() != null)
                                    {
                                        Guid g = v.MainViewport().ViewportId();

                                        // A viewport with an empty id could not be found again by
                                        // GetView, which looks standard views up by id.
                                        if (g != Guid.Empty)
                                        {
                                            list.Add(new FlamingoNXtOn3dmViewItem(v.MainViewport().m_v, false));
                                        }
                                    }
                                }
                            }

                            // Sorting uses ViewDisplayName, which equals ViewName here because no
                            // named views have been added yet.
                            list.Sort(new FlamingoNXtOn3dmViewItemSorter()); // View names sorted
                        }

                        MRhinoDocProperties docProps = doc.Properties();
                        if (docProps != null)
                        {
                            // Sort 'em'...
                            SortedList<string, IOn3dmView> namedList = new SortedList<string, IOn3dmView>();

                            int i = 0;
                            IOn3dmView v = null;
                            // NamedView(int) is read with increasing indexes until it returns
                            // null, so a null entry ends the scan and anything after it is never
                            // listed.
                            while ((v = docProps.NamedView(i++)) != null) // Ugggh
                            {
                                // SortedList.Add throws on a duplicate key, so two named views
                                // with the same name end the whole build in the empty catch below,
                                // leaving only the entries added before it.
                                namedList.Add(v.m_name, v);
                            }

                            // Named views are appended after the sorted standard views and ordered
                            // by raw name, so they always follow every standard view in the list.
                            foreach (IOn3dmView view in namedList.Values)
                                list.Add(new FlamingoNXtOn3dmViewItem(view, true));
                        }
                    }
                }
            }
            catch
            {
            }

            // Returns null when doc is null; otherwise the entries collected before any exception,
            // possibly none.
            return list;
        }

        /// <summary>Returns the view from this entry</summary>
        /// <param name="doc">The MRhinoDoc in question.</param>
        /// <returns>The On3dmView specified by this entry.</returns>
        public On3dmView GetView(MRhinoDoc doc)
        {
            On3dmView v = null;
            if(doc != null)
            {
                if (NamedView) // Named view...
                {
                    MRhinoDocProperties docProps = doc.Properties();
                    if (docProps != null)
                    {
                        // Named views are found again by name, so a renamed or deleted named view
                        // gives null.
                        IOn3dmView view = docProps.NamedView(ViewName);
                        if (view != null)
                        {
                            v = new On3dmView(view);
                        }
                    }
                }
                else
                {
                    // Standard views are found again by viewport id, so a view closed since the
                    // list was built gives null.
                    MRhinoView view = RhUtil.RhinoApp().LookupView(ViewID);
                    if (view != null)
                    {
                        // Copying the view means changes by the caller do not touch the live
                        // viewport.
                        v = new On3dmView(view.MainViewport().m_v);
                    }
                }
            }

            return v;
        }

        /// <summary>Retrieves the Rhino doc view name</summary>
        public string ViewName
        {
            get { return m_sName; }
        }

        /// <summary>Retrieves the Rhino doc view display string</summary>
        public string ViewDisplayName
        {
            // Only named views carry the localized prefix, so the label tells them apart from open
            // viewports of the same name.
            get { return (NamedView ? UI.Localization.LocalizeString("Named view: ", 930) : "") + ViewName; }
            
        }

        /// <summary>Retrieves the Rhino doc view guid.</summary>
        public Guid ViewID
        {
            get { return m_Guid; }
        }

        /// <summary>Retrieves the Rhino doc view type</summary>
        public bool NamedView
        {
            get { return m_bNamedView; }
        }


    }
}
