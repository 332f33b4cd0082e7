/*
 * Collects the settings for a render farm job and submits it. RunCommand creates a
 * Flamingo.Render.Farm and initializes it. It then copies in the start mode, a start moment built
 * from the date part of StartDate and the time part of StartTime, and the pass count, and sends
 * the document under Name. Start mode and pass count live in static fields, so they carry over to
 * later instances of this window in the same process, while name, date and time belong to each
 * instance. OkToClose keeps the window open while Name is blank.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using Flamingo.Render;
using Flamingo.ViewModel;
using Rhino;
using Rhino.Commands;
using Rhino.UI;

namespace Flamingo.ViewModels.Farm
{
    class FarmWindow : BaseViewModel
    {
        /// <summary>
        /// Static, so the last chosen start mode is what the next window instance starts with.
        /// </summary>
        private static Flamingo.Render.Farm.StartModeFlag g_start_mode = Flamingo.Render.Farm.StartModeFlag.Now;
        private static int g_passes = 10;

        /// <summary>
        /// Captured once at construction; both start fields default to it, and DisplayStartDate
        /// keeps returning it even after the user edits them.
        /// </summary>
        private readonly DateTime m_now;
        private string m_name;
        private DateTime m_start_time;
        private DateTime m_start_date;
        private bool m_enable_constraints = true;

        public FarmWindow()
        {
            m_now = DateTime.Now;

            m_start_date = m_now;
            m_start_time = m_now;
        }

        public Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The using block disposes the farm on every return path, including the early failure
            // when Initialize returns false.
            using (var farm = new Flamingo.Render.Farm())
            {
                bool interactive = mode == RunMode.Interactive;

                if (!farm.Initialize(interactive, true))
                    return Result.Failure;

                farm.StartMode = StartMode;

                var start_date = StartDate;
                var start_time = StartTime;
                // Takes year, month and day from StartDate and hour, minute and second from
                // StartTime; any fractional seconds are dropped.
                farm.StartTime = new DateTime(start_date.Year, start_date.Month, start_date.Day, start_time.Hour, start_time.Minute, start_time.Second);
                farm.Passes = Passes;

                return farm.SliceAndSendJob(doc, mode, Name);
            }
        }

        public override bool OkToClose()
        {
            // Short-circuits: ReturnError runs only when the base check passes and Name is blank,
            // showing a warning and then returning false so the window stays open.
            return base.OkToClose() && (!string.IsNullOrWhiteSpace(Name) || ReturnError(Localization.LocalizeString("Job name can't be blank", 217), Localization.LocalizeString("Job Name Error", 218)));
        }

        private static bool ReturnError(string message, string caption)
        {
            Flamingo.UI.MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        public string Name
        {
            // Never returns null, so the blank check in OkToClose also catches a name that was
            // never set.
            get { return m_name ?? string.Empty; }
            set { SetProperty(() => Name, value, ref m_name); }
        }

        public Flamingo.Render.Farm.StartModeFlag StartMode
        {
            get { return g_start_mode; }
            set
            {
                if (value == g_start_mode)
                    return;
                g_start_mode = value;
                RaisePropertyChanged(() => StartMode);
            }
        }

        public DateTime DisplayStartDate
        {
            get { return m_now; }
        }

        public DateTime StartTime
        {
            get { return m_start_time; }
            set
            {
                if (value == m_start_time)
                    return;
                m_start_time = value;
                RaisePropertyChanged(() => StartTime);
            }
        }

        public DateTime StartDate
        {
            get { return m_start_date; }
            set
            {
                if (value == m_start_date)
                    return;
                m_start_date = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        public int Passes
        {
            // Clamped to at least 1 on both read and write; setting 0 or -5 stores 1.
            get { return Math.Max(1, g_passes); }
            set { SetProperty(() => Passes, Math.Max(1, value), ref g_passes); }
        }

        public bool EnableConstraints
        {
            get { return m_enable_constraints; }
            set { SetProperty(() => EnableConstraints, value, ref m_enable_constraints); }
        }
    }
}
