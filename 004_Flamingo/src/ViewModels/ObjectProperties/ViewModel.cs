/*
 * Drives the Flamingo section of the object properties page for four per-object flags stored in
 * FlamingoObjectUserData. InitializeControls reads the flags from every renderable selected
 * object. For each flag it keeps the value when all objects agree, and stores null plus a varies
 * mark when they differ. A change from the UI goes through SetFieldValue in the base class, which
 * calls ModifyObjects only when the value really changed. ModifyObjects then writes that one flag
 * to every renderable object under a single undo record and marks the scene's meshes as modified.
 */
using System;
using System.Linq.Expressions;
using Flamingo.Geometry;
using Flamingo.Render;
using Rhino.DocObjects;
using Rhino.UI;

namespace Flamingo.ViewModels.ObjectProperties
{
    class ViewModel : ViewModelBase
    {
        /// <summary>
        /// Count is not a field; it sizes m_values here and the varies array in the base class.
        /// </summary>
        private enum Field
        {
            Alpha,
            Caustics,
            Thin,
            Daylight,
            Count
        }

        /// <summary>
        /// One slot per Field; a null slot means the selected objects disagree on that flag.
        /// </summary>
        private readonly bool?[] m_values = new bool?[(int)Field.Count];

        public ViewModel()
            : base((int)Field.Count)
        {
        }

        public override void OnHelp()
        {
        }

        protected override bool ShouldDisplayObject(RhinoObject obj)
        {
            return RenderModel.ObjectIsRenderable(obj, null);
        }

        public override void InitializeControls(ObjectPropertiesPageEventArgs args)
        {
            // Clears the varies marks from the previous selection before scanning the new one.
            ClearVaries();

            // Objects with no attached data are compared as if they carried a fresh
            // FlamingoObjectUserData with its default values.
            var default_user_data = new FlamingoObjectUserData();

            bool first = true;

            foreach (var obj in args.Objects)
            {
                if (obj == null) continue;
                if (!ShouldDisplayObject(obj)) continue;

                var user_data = FlamingoUserData.FromObject<FlamingoObjectUserData>(obj) ?? default_user_data;

                if (first)
                {
                    first = false;
                    m_values[(int)Field.Alpha] = user_data.AlphaChannel;
                    m_values[(int)Field.Caustics] = user_data.Caustics;
                    m_values[(int)Field.Thin] = user_data.Thin;
                    m_values[(int)Field.Daylight] = user_data.Daylight;
                }
                else
                {
                    // Once a field is marked as varying its slot is null, and the Varies check
                    // stops any further comparing for that field.
                    if (!AlphaChannelVaries && m_values[(int)Field.Alpha] != user_data.AlphaChannel)
                        SetFieldVaries(Field.Alpha);

                    if (!CausticsVaries && m_values[(int)Field.Caustics] != user_data.Caustics)
                        SetFieldVaries(Field.Caustics);

                    if (!ThinVaries && m_values[(int)Field.Thin] != user_data.Thin)
                        SetFieldVaries(Field.Thin);

                    if (!DaylightVaries && m_values[(int)Field.Daylight] != user_data.Daylight)
                        SetFieldVaries(Field.Daylight);
                }
            }

            // In that case every flag shows as false and none as varying.
            if (first) // no flamingo objects selected
                for (int i = 0; i < m_values.Length; i++)
                {
                    m_values[i] = false;
                    SetVaries(i, false);
                }

            // The loop above writes the fields directly without notifying, so every value and
            // varies property is raised here to refresh the bindings.
            RaisePropertyChanged(() => AlphaChannel);
            RaisePropertyChanged(() => AlphaChannelVaries);
            RaisePropertyChanged(() => Caustics);
            RaisePropertyChanged(() => CausticsVaries);
            RaisePropertyChanged(() => Thin);
            RaisePropertyChanged(() => ThinVaries);
            RaisePropertyChanged(() => Daylight);
            RaisePropertyChanged(() => DaylightVaries);
        }

        /// <summary>
        /// The null value lets a three-state control show the mixed state.
        /// </summary>
        private void SetFieldVaries(Field field)
        {
            SetVaries((int)field);
            m_values[(int)field] = null;
        }

        public bool? AlphaChannel
        {
            get { return m_values[(int)Field.Alpha]; }
            set { SetThisValue(() => AlphaChannel, value, Field.Alpha); }
        }

        public bool? Caustics
        {
            get { return m_values[(int)Field.Caustics]; }
            set { SetThisValue(() => Caustics, value, Field.Caustics); }
        }

        public bool? Thin
        {
            get { return m_values[(int)Field.Thin]; }
            set { SetThisValue(() => Thin, value, Field.Thin); }
        }

        public bool? Daylight
        {
            get { return m_values[(int)Field.Daylight]; }
            set { SetThisValue(() => Daylight, value, Field.Daylight); }
        }

        /// <summary>
        /// Passing the array slot by ref lets the base SetProperty update it in place and report
        /// whether it changed.
        /// </summary>
        private void SetThisValue<T>(Expression<Func<T>> property, bool? value, Field field)
        {
            SetFieldValue(property, value, ref m_values[(int)field], (int)field);
        }

        public bool AlphaChannelVaries
        {
            get { return GetVaries((int)Field.Alpha); }
            set { SetVaries(() => AlphaChannelVaries, value, (int)Field.Alpha); }
        }

        public bool CausticsVaries
        {
            get { return GetVaries((int)Field.Caustics); }
            set { SetVaries(() => CausticsVaries, value, (int)Field.Caustics); }
        }

        public bool ThinVaries
        {
            get { return GetVaries((int)Field.Thin); }
            set { SetVaries(() => ThinVaries, value, (int)Field.Thin); }
        }

        public bool DaylightVaries
        {
            get { return GetVaries((int)Field.Daylight); }
            set { SetVaries(() => DaylightVaries, value, (int)Field.Daylight); }
        }

        /// <summary>
        /// The edit runs through ObjectPropertiesPage.ModifyPage, which supplies the document and
        /// objects. Nothing happens if no page is set.
        /// </summary>
        protected override void ModifyObjects<T>(Expression<Func<T>> property, int field)
        {
            if (ObjectPropertiesPage != null)
                ObjectPropertiesPage.ModifyPage(
                    e =>
                    {
                        var doc = e.Document;
                        uint undo_record = 0;

                        foreach (var obj in e.Objects)
                        {
                            if (obj == null) continue;
                            if (!ShouldDisplayObject(obj)) continue;

                            var orig_user_data = FlamingoUserData.FromObject<FlamingoObjectUserData>(obj);

                            // Edits are made on a duplicate, or on a new instance when the object
                            // has none, and are attached back further down.
                            var user_data = orig_user_data == null
                                ? new FlamingoObjectUserData()
                                : orig_user_data.Duplicate<FlamingoObjectUserData>();

                            switch ((Field)field)
                            {
                                case Field.Alpha:
                                    // Objects that already hold the chosen value are skipped and
                                    // open no undo record. A null choice is written as false by
                                    // the == true test.
                                    if (user_data.AlphaChannel == AlphaChannel)
                                        continue;
                                    user_data.AlphaChannel = AlphaChannel == true;
                                    break;
                                case Field.Caustics:
                                    if (user_data.Caustics == Caustics)
                                        continue;
                                    user_data.Caustics = Caustics == true;
                                    break;
                                case Field.Thin:
                                    if (user_data.Thin == Thin)
                                        continue;
                                    user_data.Thin = Thin == true;
                                    break;
                                case Field.Daylight:
                                    if (user_data.Daylight == Daylight)
                                        continue;
                                    user_data.Daylight = Daylight == true;
                                    break;
                                default:
                                    throw new Exception("Unsupported Field value");
                            }
                            // The undo record is opened at the first object that really changes,
                            // so an edit that changes nothing leaves no empty record, and one
                            // record covers all objects.
                            if (undo_record < 1 && doc != null)
                                undo_record = doc.BeginUndoRecord(Localization.LocalizeString("Flamingo Object Properties", this, 155));

                            if (user_data.AttachTo(obj))
                                obj.CommitChanges();
                        }
                        // A nonzero record implies doc was non-null when it was opened. Redraw and
                        // the mesh-modified flag happen only when at least one object changed.
                        if (undo_record > 0)
                        {
                            doc.EndUndoRecord(undo_record);
                            doc.Views.Redraw();
                            FlamingoDoc.FromRhinoDoc(doc).SceneModified.MeshesModified = true;
                        }

                        // After the write, every affected object shares the value, so the field no
                        // longer varies.
                        SetVaries(field, false);
                        RaisePropertyChanged(property);
                    });
        }
    }
}
