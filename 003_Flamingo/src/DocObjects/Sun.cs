/*
 * Wraps the document's native sun settings: each property reads straight from native memory, and
 * each setter writes natively and then reports the change. Every setter follows the same order,
 * capturing the old value through its getter, writing through the native setter, reading the value
 * back, and passing both to OnSetProperty. OnSetProperty does nothing for a temporary document;
 * otherwise it pushes the Flamingo sun into the RDK sun and raises the static PropertyChanged
 * event when the value differs. Enabled is read from and written to the document pointer rather
 * than the sun pointer, and Initialize resets the native sun without any notification.
 */
using System;
using System.Linq.Expressions;
using Flamingo.ViewModel;

namespace Flamingo.DocObjects
{
    /// <summary>
    /// Property-change arguments that also carry a background channel alongside the document,
    /// property name and old and new values.
    /// </summary>
    public class FlamingoSunPropertyChangedEventArgs<T> : FlamingoDocumentPropertyChangedEventArgs<T>
    {
        public FlamingoSunPropertyChangedEventArgs(FlamingoDoc doc, FlamingoBackgroundChannel channel, string propertyName, T oldValue, T newValue)
            : base(doc, propertyName, oldValue, newValue) { Channel = channel; }

        public FlamingoBackgroundChannel Channel { get; protected set; }
    }

    public sealed class Sun : FlamingoCommonObject
    {
        internal Sun(FlamingoDoc doc, IntPtr pointer)
            : base(IntPtr.Zero, pointer, IntPtr.Zero) { Doc = doc; }

        public FlamingoDoc Doc { get; private set; }

        /// <summary>
        /// The new value is read back after the native write, so the comparison uses what native
        /// code actually stored. The RDK sync runs on every set in a non-temporary document, even
        /// when nothing changed; only raising the event depends on the comparison.
        /// </summary>
        private void OnSetProperty<T>(Expression<Func<T>> property, T oldValue, T newValue)
        {
            if (Doc.IsTempDoc)
                return;

            Doc.FlamingoSunToRdkSun();

            // The property name is extracted from the lambda each setter passes rather than from a
            // string literal.
            if (PropertyChanged != null && !oldValue.Equals(newValue))
                PropertyChanged(Doc, new FlamingoDocumentPropertyChangedEventArgs<T>(Doc, NotificationObject.ExtractPropertyName(property), oldValue, newValue));
        }

        /// <summary>
        /// Static, so one subscription receives changes from every Sun; the sender is the owning
        /// FlamingoDoc, not the Sun, and handlers receive the base event-args type.
        /// </summary>
        public static event EventHandler<FlamingoDocumentPropertyChangedEventArgs> PropertyChanged;

        /// <summary>
        /// The finalizer disposes the wrapper if callers have not.
        /// </summary>
        ~Sun() { Dispose(); }

        public bool Enabled
        {
            // Read through the document pointer rather than this sun's pointer; any positive
            // native value means on.
            get { return UnsafeNativeMethods.CArDoc_GetSunOn(Doc.ConstPointer) > 0; }
            set
            {
                var old_value = Enabled;
                UnsafeNativeMethods.CArDoc_SetSunOn(Doc.NonConstPointer, value ? 1 : 0);
                OnSetProperty(() => Enabled, old_value, Enabled);

                // A real change in a non-temporary document syncs the RDK sun a second time, after
                // PropertyChanged handlers have run.
                if(!old_value.Equals(Enabled))
                  if (!Doc.IsTempDoc)
                    Doc.FlamingoSunToRdkSun();
            }
        }

        public int Channel
        {
            get { return UnsafeNativeMethods.CArSun_Channel(ConstPointer); }
            set
            {
                // A channel rejected by Settings.LightChannelIsValid is ignored silently: nothing
                // is written and no event is raised.
                if (!Settings.LightChannelIsValid(value))
                    return;

                var old_value = Channel;
                UnsafeNativeMethods.CArSun_SetChannel(NonConstPointer, value);
                OnSetProperty(() => Channel, old_value, Channel);
            }
        }

        public int Time
        {
            get { return UnsafeNativeMethods.CArSun_Time(ConstPointer); }
            set
            {
                var old_value = Time;
                UnsafeNativeMethods.CArSun_SetTime(NonConstPointer, value);
                OnSetProperty(() => Time, old_value, Time);
            }
        }

        public float Cloudiness
        {
            get { return UnsafeNativeMethods.CArSun_Cloudiness(ConstPointer); }
            set
            {
                var old_value = Cloudiness;
                UnsafeNativeMethods.CArSun_SetCloudiness(NonConstPointer, value);
                OnSetProperty(() => Cloudiness, old_value, Cloudiness);
            }
        }

        public float Altitude
        {
            get { return UnsafeNativeMethods.CArSun_Altitude(ConstPointer); }
            set
            {
                var old_value = Altitude;
                UnsafeNativeMethods.CArSun_SetAltitude(NonConstPointer, value);
                OnSetProperty(() => Altitude, old_value, Altitude);
            }
        }

        public float Azimuth
        {
            get { return UnsafeNativeMethods.CArSun_Azimuth(ConstPointer); }
            set
            {
                var old_value = Azimuth;
                UnsafeNativeMethods.CArSun_SetAzimuth(NonConstPointer, value);
                OnSetProperty(() => Azimuth, old_value, Azimuth);
            }
        }

        public float Longitude
        {
            get { return UnsafeNativeMethods.CArSun_Longitude(ConstPointer); }
            set
            {
                var old_value = Longitude;
                UnsafeNativeMethods.CArSun_SetLongitude(NonConstPointer, value);
                OnSetProperty(() => Longitude, old_value, Longitude);
            }
        }

        public float Latitude
        {
            get { return UnsafeNativeMethods.CArSun_Latitude(ConstPointer); }
            set
            {
                var old_value = Latitude;
                UnsafeNativeMethods.CArSun_SetLatitude(NonConstPointer, value);
                OnSetProperty(() => Latitude, old_value, Latitude);
            }
        }

        public float North
        {
            get { return UnsafeNativeMethods.CArSun_North(ConstPointer); }
            set
            {
                var old_value = North;
                UnsafeNativeMethods.CArSun_SetNorth(NonConstPointer, value);
                OnSetProperty(() => North, old_value, North);
            }
        }

        public float Intensity
        {
            get { return UnsafeNativeMethods.CArSun_Intensity(ConstPointer); }
            set
            {
                var old_value = Intensity;
                UnsafeNativeMethods.CArSun_SetIntensity(NonConstPointer, value);
                OnSetProperty(() => Intensity, old_value, Intensity);
            }
        }

        public float Highlight
        {
            get { return UnsafeNativeMethods.CArSun_Highlight(ConstPointer); }
            set
            {
                var old_value = Highlight;
                UnsafeNativeMethods.CArSun_SetHighlight(NonConstPointer, value);
                OnSetProperty(() => Highlight, old_value, Highlight);
            }
        }

        public float TimeZone
        {
            get { return UnsafeNativeMethods.CArSun_TimeZone(ConstPointer); }
            set
            {
                var old_value = TimeZone;
                UnsafeNativeMethods.CArSun_SetTimeZone(NonConstPointer, value);
                OnSetProperty(() => TimeZone, old_value, TimeZone);
            }
        }

        public int Date
        {
            get { return UnsafeNativeMethods.CArSun_Date(ConstPointer); }
            set
            {
                var old_value = Date;
                UnsafeNativeMethods.CArSun_SetDate(NonConstPointer, value);
                OnSetProperty(() => Date, old_value, Date);
            }
        }

        public bool DaylightTime
        {
            // Any nonzero native value reads as true here, whereas Enabled treats only positive
            // values as on.
            get { return UnsafeNativeMethods.CArSun_DaylightTime(ConstPointer) != 0; }
            set
            {
                var old_value = DaylightTime;
                UnsafeNativeMethods.CArSun_SetDaylightTime(NonConstPointer, value ? 1 : 0);
                OnSetProperty(() => DaylightTime, old_value, DaylightTime);
            }
        }

        public bool SpecifyAngles
        {
            // SpecifyAngles is bit 0 of the native flags word.
            get { return (UnsafeNativeMethods.CArSun_Flags(ConstPointer) & 1) != 0; }
            set
            {
                var old_value = SpecifyAngles;

                // Read-modify-write keeps every other flag bit intact. Example: flags 6 with value
                // true become 7; flags 7 with value false become 6.
                var flags = UnsafeNativeMethods.CArSun_Flags(ConstPointer);

                if (value)
                    flags |= 1;
                else
                    flags &= ~1;

                UnsafeNativeMethods.CArSun_SetFlags(NonConstPointer, flags);
                OnSetProperty(() => SpecifyAngles, old_value, SpecifyAngles);
            }
        }

        /// <summary>
        /// Resets the native sun through CArSun_Init without calling OnSetProperty, so no RDK sync
        /// and no PropertyChanged event follow.
        /// </summary>
        public void Initialize()
        {
            UnsafeNativeMethods.CArSun_Init(NonConstPointer);
        }
    }
}
