/*
 * Shows activity records from an attached AXCalendarControl in a DevExpress scheduler and writes
 * the user's edits back to that control's form data space. Setting CalendarControl wires its
 * events, applies the stored layout and field mappings, then binds the data. Binding waits until
 * AfterSiteShown when the control has not been shown yet. Each change of the visible interval
 * updates the caption and a system filter that limits the source to a window one month wider on
 * each side. Storage insert, change and delete events briefly lift the form's read-only flag, copy
 * start, end and subject into data objects, save, then restore the flag. Custom draw handlers
 * paint each appointment from its AXActivity colour, icon and subject.
 */
namespace Torravio.Win.Controls
{
    using DevExpress.Data.Filtering;
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.Utils;
    using DevExpress.Utils.Menu;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraScheduler;
    using DevExpress.XtraScheduler.Drawing;
    using DevExpress.XtraScheduler.Printing;
    using DevExpress.XtraScheduler.Reporting;
    using DevExpress.XtraScheduler.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Torravio.Framework;
    using Torravio.Framework.Application;
    using Torravio.Win.reports;
    using DevExpress.Xpo;


    /// <summary>
    /// Implements ISearchControlClient so a search control can push full-text criteria into the
    /// calendar's data source through ApplyFindFilter.
    /// </summary>
    public class AXSchedulerControl : DevExpress.XtraEditors.XtraUserControl, ISearchControlClient
    {
        /// <summary>
        /// Appointments captured by Ctrl+C. It starts as an empty collection, so Ctrl+V before any
        /// copy pastes nothing and saves nothing.
        /// </summary>
        IEnumerable<DevExpress.XtraScheduler.Appointment> copiedappointments = new DevExpress.XtraScheduler.AppointmentBaseCollection();
        /// <summary>
        /// All setup is in Init, which the constructor calls once.
        /// </summary>
        public AXSchedulerControl()
        {
            Init();
        }
        /// <summary>
        /// InitializeComponent must run first, because every later line uses Scheduler, Storage,
        /// the bar items and imageCollection1 that it creates. The handlers attached here route
        /// menus, drawing, key input and storage changes through this class.
        /// </summary>
        public void Init()
        {
            this.InitializeComponent();
            // The scheduler's own popup menu is replaced in AXSchedulerControl_PopupMenuShowing
            // with items from the calendar control's context menu.
            Scheduler.PopupMenuShowing += AXSchedulerControl_PopupMenuShowing;
            Scheduler.OptionsView.NavigationButtons.Visibility = NavigationButtonVisibility.Always;
            Scheduler.CustomDrawAppointmentBackground += AXSchedulerControl_CustomDrawAppointmentBackground;
            Scheduler.WorkWeekView.AppointmentDisplayOptions.SnapToCellsMode = AppointmentSnapToCellsMode.Auto;

            Scheduler.TimelineView.AppointmentDisplayOptions.SnapToCellsMode = AppointmentSnapToCellsMode.Auto;
            // Lets the scheduler ask for work hours on demand, so the user's configured hours
            // replace the defaults in every view.
            Scheduler.QueryWorkTime += Scheduler_QueryWorkTime;
            Scheduler.TimelineView.ShowResourceHeaders = true;
            Scheduler.TimelineView.ResourcesPerPage = 20;
            Scheduler.OptionsView.ResourceHeaders.RotateCaption = true;
            // The three storage events are the write-back path: each handler copies appointment
            // values into the form's data space and saves them there.
            Storage.AppointmentsChanged += Storage_AppointmentsChanged;
            Storage.AppointmentsInserted += Storage_AppointmentsInserted;
            // The handler is attached to KeyDown even though it is named KeyUp, so copy, paste and
            // shortcut matching run as the key goes down, and again on each auto-repeat.
            Scheduler.KeyDown += this.Scheduler_KeyUp;
            Storage.AppointmentsDeleted += Storage_AppointmentsDeleted;
            // Mouse creation starts off. The ReadOnly setter returns early when its value is
            // unchanged, and _ReadOnly starts false, so setting ReadOnly to false alone does not
            // turn creation on. Setting it to true and then false does.
            this.Scheduler.OptionsCustomization.AllowAppointmentCreate = UsedAppointmentType.None;
            this.Scheduler.VisibleIntervalChanged += new EventHandler(Scheduler_VisibleIntervalChanged);
            Scheduler.AllowAppointmentDelete += new AppointmentOperationEventHandler(Scheduler_AllowAppointmentDelete);
            Scheduler.AllowAppointmentEdit += new AppointmentOperationEventHandler(Scheduler_AllowAppointmentEdit);
            Scheduler.AllowAppointmentCreate += new AppointmentOperationEventHandler(Scheduler_AllowAppointmentCreate);
            Scheduler.EditAppointmentFormShowing += new AppointmentFormEventHandler(Scheduler_EditAppointmentFormShowing);
            // The interval caption is drawn two points larger than the default appearance font.
            barStaticItem1.Appearance.Font = new Font(AppearanceObject.DefaultFont.FontFamily, AppearanceObject.DefaultFont.Size + 2);
            barStaticItem1.Appearance.ForeColor = Supervisor.GetColorByName("ControlText");
            Scheduler.ActiveViewType = DevExpress.XtraScheduler.SchedulerViewType.WorkWeek;
            Scheduler.WorkWeekView.TimeScale = new TimeSpan(1, 0, 0); // Nastavte interval s přesností na hodinu
            Scheduler.MouseDown += AXSchedulerControl_MouseDown;



            Scheduler.CustomDrawAppointment += Scheduler_CustomDrawAppointment;
            // Adds a time ruler to the full week view. The day and work week views get theirs in
            // InitializeComponent.
            Scheduler.FullWeekView.TimeRulers.Add(new TimeRuler());
            // The collection is cleared and refilled in a fixed order, and each image's position
            // becomes its index. Prev is 0 and Next is 1, which navigateViewBackwardItem1 and
            // navigateViewForwardItem1 use. Employee is 12, which barEditItem1 uses. Reordering
            // these calls would change the icons on those items.
            imageCollection1.Clear();
            imageCollection1.AddImage(Supervisor.GetSmallImage("Prev"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("Next"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("ZoomIn"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("ZoomOut"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("DayView"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("WorkWeekView"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("WeekView"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("FullWeekView"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("MonthView"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("TimeLineView"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("Calendar"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("ShowWorkTimeOnly"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("Employee"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("SwichTimeScaleTo"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("Colors"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("Show"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("Cards"));
            imageCollection1.AddImage(Supervisor.GetSmallImage("WeekEnd"));
            // Clears the bar items' own glyphs. The navigation items keep the ImageIndex set in
            // InitializeComponent, which points into imageCollection1, the bar manager's Images.
            switchToDayViewItem1.Glyph = null;
            switchToFullWeekViewItem1.Glyph = null;
            switchToGanttViewItem1.Glyph = null;
            switchToTimelineViewItem1.Glyph = null;
            switchShowWorkTimeOnlyItem1.Glyph = null;
            navigateViewBackwardItem1.Glyph = null;
            navigateViewForwardItem1.Glyph = null;
            viewZoomInItem1.Glyph = null;
            viewZoomOutItem1.Glyph = null;
            switchToMonthViewItem1.Glyph = null;
            switchToWeekViewItem1.Glyph = null;
            switchToWorkWeekViewItem1.Glyph = null;
            // Hides the built-in date navigation bar. barStaticItem1 shows the interval text
            // instead, set in Scheduler_VisibleIntervalChanged.
            Scheduler.DateNavigationBar.Visible = false;
            this.dateNavigator1.Appearance.BackColor = SupervisorWin.TabBackColor;
            this.barAndDockingController1.AppearancesBar.Dock.BackColor = SupervisorWin.TabBackColor;
            this.barStaticItem1.ItemAppearance.Normal.ForeColor = SupervisorWin.TabForeColor;
            Scheduler.CustomizeAppointmentFlyout += Scheduler_CustomizeAppointmentFlyout;
            Scheduler.OptionsFlyout.SubjectAutoHeight = true;
        }

        /// <summary>
        /// Shows the activity Description as the flyout subject and hides the reminder line.
        /// Appointments whose row is not an AXActivity keep the default subject.
        /// </summary>
        private void Scheduler_CustomizeAppointmentFlyout(object sender, CustomizeAppointmentFlyoutEventArgs e)
        {
            AXActivity oact = e.Appointment.GetRow(Storage) as AXActivity;
            if (oact != null)
            {
                e.Subject = oact.Description;
            }
            e.ShowReminder = false;
        }

        /// <summary>
        /// When the user has no configured work time, it returns null and the scheduler keeps its
        /// defaults. Otherwise the list is cleared first, so it holds only the one interval built
        /// from the returned pair.
        /// </summary>
        private void Scheduler_QueryWorkTime(object sender, QueryWorkTimeEventArgs e)
        {
            var workTime = Torravio.Framework.SupervisorCore.ApplicationSupervisor.GetUserWorkTime();
            if (workTime != null)
            {
                e.WorkTimes.Clear(); // Zajistí, že výchozí hodnoty budou přepsány
                e.WorkTime = new TimeOfDayInterval(workTime.Item1, workTime.Item2);
            }
        }

        /// <summary>
        /// For each appointment the storage inserted, creates a data object in the calendar
        /// control's data space and copies the appointment's start, end and subject into it. All
        /// objects are saved in one call. The form is then reloaded and the scheduler refreshed, so
        /// the display is rebuilt from the saved data.
        /// </summary>
        private void Storage_AppointmentsInserted(object sender, DevExpress.XtraScheduler.PersistentObjectsEventArgs e)
        {
            // Both flags are saved here and restored after the save, whether it succeeded or not.
            // Without this, the form would stay writable with validations off.
            bool ro = this.CalendarControl.Form.DataSpace.ReadOnly;
            bool pv = this.CalendarControl.Form.DataSpace.PerformValidations;
            this.CalendarControl.Form.DataSpace.ReadOnly = false;
            this.CalendarControl.Form.DataSpace.PerformValidations = false;
            foreach (var item in e.Objects)
            {
                if (item is Appointment)
                {
                    Appointment appointment = (Appointment)item;
                    // The type to create comes from the first create menu item. If that item is a
                    // submenu, its first child is used. When there is no item, or its Data is not
                    // a Type, nothing is created for that appointment.
                    AXMenuItem mi = AXBehaviour.GetContextMenuInfo(CalendarControl).GetCreateMenuItems().FirstOrDefault();
                    if (mi is AXMenu)
                        mi = ((AXMenu)mi).Items.FirstOrDefault();
                    if (mi?.Data is Type)
                    {
                        AXDataObject axObject = CalendarControl.DataSpace.CreateObject((Type)mi.Data);
                        if (axObject != null)
                        {
                            axObject.SetValue(CalendarControl.Start, appointment.Start);
                            axObject.SetValue(CalendarControl.End, appointment.End);
                            axObject.SetValue(CalendarControl.Subject, appointment.Subject);
                        }
                    }
                }
            }

            // A failed save shows the data space's exception and cancels the pending changes
            // instead of leaving them half-applied.
            if (!this.CalendarControl.Form.DataSpace.Save(true))
            {
                SupervisorCore.ShowException(CalendarControl.Form.DataSpace.Exception);
                CalendarControl.Form.DataSpace.Cancel(false);
            }
            this.CalendarControl.Form.DataSpace.ReadOnly = ro;
            this.CalendarControl.Form.DataSpace.PerformValidations = pv;
            this.CalendarControl.Form.ReloadData(false);
            this.Scheduler.RefreshData();
        }

        /// <summary>
        /// Always allows creation at the event level. Whether the user can start creating at all is
        /// still decided by OptionsCustomization.AllowAppointmentCreate.
        /// </summary>
        private void Scheduler_AllowAppointmentCreate(object sender, AppointmentOperationEventArgs e)
        {
            e.Allow = true;
        }

        /// <summary>
        /// Edits are allowed only when the row is an AXActivity whose ImTheOwner is true. Rows of
        /// other types, and a false or missing owner flag, are refused.
        /// </summary>
        private void Scheduler_AllowAppointmentEdit(object sender, AppointmentOperationEventArgs e)
        {
            AXActivity oact = e.Appointment.GetRow(Storage) as AXActivity;
            if (oact?.ImTheOwner == true)
            {
                e.Allow = true;
                return;
            }
            e.Allow = false;
        }
        /// <summary>
        /// Refuses interactive deletion of every appointment, whatever the ReadOnly setter wrote
        /// into OptionsCustomization.
        /// </summary>
        private void Scheduler_AllowAppointmentDelete(object sender, AppointmentOperationEventArgs e)
        {
            e.Allow = false;
        }

        /// <summary>
        /// Ctrl+C stores a snapshot of the selection. Ctrl+V clones each copied data object, places
        /// every clone on the currently selected interval and saves them. After that, every key
        /// press is compared with the context menu shortcuts. The casts compare Modifiers with
        /// exactly Control, so Ctrl+Shift+C or Ctrl+Shift+V do nothing here.
        /// </summary>
        private void Scheduler_KeyUp(object sender, KeyEventArgs e)
        {
            if ((int)e.Modifiers == (int)Keys.Control && e.KeyCode == Keys.C)
            {
                // ToList takes a snapshot, so changing the selection later does not change what
                // gets pasted.
                copiedappointments = Scheduler.SelectedAppointments.ToList();
            }
            if ((int)e.Modifiers == (int)Keys.Control && e.KeyCode == Keys.V)
            {

                bool pasted = false;
                foreach (DevExpress.XtraScheduler.Appointment app in copiedappointments)
                {
                    Object o = app.GetRow(Storage);
                    if (o is AXDataObject)
                    {
                        // Rows that are not AXDataObject, or whose clone comes back null, are
                        // skipped and do not count as pasted.
                        AXDataObject axObject = AXDataObject.CreateDataObject((AXDataObject)o);
                        if (axObject != null)
                        {
                            // Every clone gets the same interval. For example, copying two
                            // appointments and pasting onto a 9:00–10:00 selection creates two
                            // objects that both run from 9:00 to 10:00.
                            axObject.SetValue(CalendarControl.Start, Scheduler.SelectedInterval.Start);
                            axObject.SetValue(CalendarControl.End, Scheduler.SelectedInterval.End);
                            pasted = true;
                        }
                    }
                }
                if (pasted)
                {
                    // Saves only when at least one clone was made. Unlike the storage handlers, a
                    // failed save throws the data space's exception out of the key handler instead
                    // of showing it and cancelling.
                    if (!this.CalendarControl.Form.DataSpace.Save(true)) throw CalendarControl.Form.DataSpace.Exception;
                    this.CalendarControl.Form.ReloadData(false);
                }


            }


            // Matches the KeyCode name, such as "F5" or "Delete", against each item's ShortCut
            // while ignoring modifiers. This loop also runs for Ctrl+C and Ctrl+V, so an item
            // whose ShortCut is "C" fires on copy.
            foreach (AXMenuItem item in CalendarControl.GetContextMenu().Items)
            {
                if (item.ShortCut == e.KeyCode.ToString())
                    item.Click();
            }
        }

        /// <summary>
        /// Marks the background handled without drawing while a print preview is being built, so
        /// printed appointments get no fill. On screen, when ApplyColor is set, it fills the bounds
        /// with the activity's colour, or the skin's BaseColor when the activity has none, or
        /// LightGray when both are empty.
        /// </summary>
        private void AXSchedulerControl_CustomDrawAppointmentBackground(object sender, DevExpress.XtraScheduler.CustomDrawObjectEventArgs e)
        {
            if (isprinting)
            {
                e.Handled = true;
                return;
            }
            if (CalendarControl != null && CalendarControl.ApplyColor && CalendarControl.DataSourceMetadata != null && e.ObjectInfo is AppointmentViewInfo)
            {
                var skin = SchedulerSkins.GetSkin(UserLookAndFeel.Default);
                Color col = (Color)skin[SchedulerSkins.SkinAppointment].Properties["BaseColor"];

                var bborder = skin[SchedulerSkins.SkinBorder].Border;
                AXActivity oact = ((AppointmentViewInfo)e.ObjectInfo).Appointment.GetSourceObject(this.Scheduler.Storage) as AXActivity;
                var o = oact?.Data;
                using (AppearanceObject appearance = new AppearanceObject())
                {
                    // A null activity or an empty activity colour falls back to the skin colour
                    // read above.
                    Color apc = oact == null || oact.Color == Color.Empty ? col : oact.Color;
                    if (apc.IsEmpty) apc = Color.LightGray;
                    // Unselected appointments are drawn at alpha 192 and selected ones stay
                    // opaque. For example, pure red becomes ARGB(192, 255, 0, 0) until the
                    // appointment is selected.
                    if (!this.Scheduler.SelectedAppointments.Contains(((AppointmentViewInfo)e.ObjectInfo).Appointment)) apc = Color.FromArgb(192, apc);
                    e.Cache.FillRectangle(new SolidBrush(apc),
                        new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
                    e.Handled = true;
                }
            }


        }

        /// <summary>
        /// Draws the content of AXActivity appointments: a 16-pixel icon at the top left, then the
        /// subject in a smaller font to the right of it. The subject is cut with an ellipsis when
        /// it is taller than the box. Appointments of other types, or any appointment when no
        /// metadata is set, fall through to default drawing because Handled stays false.
        /// </summary>
        private void Scheduler_CustomDrawAppointment(object sender, CustomDrawObjectEventArgs e)
        {
            if (CalendarControl != null && CalendarControl.DataSourceMetadata != null)
            {
                // The inset on the left, top and right of the text box. Only one padding is taken
                // from the height, so the box runs to the bottom edge minus 2.
                int padding = 2;

                // Získání hranic prvku
                Rectangle bounds = e.Bounds;

                // Pokud je to VerticalAppointmentViewInfo, nastav posunutí
                if (e.ObjectInfo is VerticalAppointmentViewInfo)
                {
                    // In vertical views the drawing starts at the inner bounds' top instead of the
                    // outer bounds' top.
                    VerticalAppointmentViewInfo v = (VerticalAppointmentViewInfo)e.ObjectInfo;
                    // Nastavíme Y souřadnici na posunutou pozici
                    bounds.Y = v.InnerBounds.Y;

                }

                // Rozměry textu
                Rectangle textBounds = new Rectangle(bounds.X + padding, bounds.Y + padding, bounds.Width - (2 * padding), bounds.Height - padding);

                // Kontrola, zda je objekt AXActivity
                var sourceObject = ((AppointmentViewInfo)e.ObjectInfo).Appointment.GetSourceObject(this.Scheduler.Storage);
                if (sourceObject is AXActivity)
                {
                    AXActivity oact = (AXActivity)sourceObject;
                    var subject = oact.Subject;



                    // Vykreslení ikony
                    var image = CalendarControl.DataSourceMetadata.GetImage(null, oact.Data);
                    // The icon space is reserved even when there is no image, so the text always
                    // starts iconSize + padding (18 pixels) right of the text box.
                    int iconSize = 16;
                    if (image != null)
                    {
                        try
                        {
                            // A failure while drawing the icon is logged and the subject is still
                            // drawn.
                            e.Cache.DrawImage(image, new RectangleF(textBounds.X + 2, textBounds.Y + 2, iconSize, iconSize));
                        }
                        catch (Exception ex)
                        {
                            Supervisor.LogException(ex);
                        }
                    }
                    // Nastavení šířky textu bez ikony a paddingu
                    int textWidth = textBounds.Width - iconSize - padding;

                    // Vytvoření fontu s menší velikostí
                    Font smallFont = Supervisor.DefaultFont;
                    // Two points below the default font, for example 9 pt becomes 7 pt.
                    smallFont = new Font(smallFont.FontFamily, smallFont.Size - 2);

                    // Výpočet výšky textu
                    SizeF subjectSize = e.Cache.Graphics.MeasureString(subject, smallFont, textWidth);
                    float subjectHeight = subjectSize.Height;

                    var style = SchedulerSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default)[DevExpress.Skins.SchedulerSkins.SkinAppointmentContent];
                    // The subject colour is read from the named colour "@Brush", in both the
                    // truncated and the full branch.
                    Color fabrush = Supervisor.GetColorByName("@Brush");
                    // Řešení ořezání textu podle šířky a výšky
                    if (textBounds.Height < subjectHeight)
                    {
                        // Grows a prefix one character at a time and measures its wrapped height.
                        // At the first prefix taller than the box height minus 4, it draws that
                        // prefix less four characters, plus "...". For example, if the
                        // 30-character prefix is the first that overflows, the first 26 characters
                        // and "..." are drawn.
                        for (int i = 0; i < subject.Length; i++)
                        {
                            string part1 = subject.Substring(0, i);
                            float part1Height = e.Cache.Graphics.MeasureString(part1, smallFont, textWidth).Height;
                            if (part1Height > textBounds.Height - (2 * padding))
                            {
                                if (i <= 4) break; // Text je příliš krátký
                                string part1cut = subject.Substring(0, i - 4) + "...";
                                e.Cache.Graphics.DrawString(part1cut, smallFont, new SolidBrush(fabrush),
                                    new RectangleF(textBounds.X + iconSize + padding, textBounds.Y, textBounds.Width - iconSize - padding, textBounds.Height));
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The subject fits, so it is drawn whole in the area right of the icon.
                        e.Cache.DrawString(subject, smallFont, new SolidBrush(fabrush),
                            new Rectangle(textBounds.X + iconSize + padding, textBounds.Y, textBounds.Width - iconSize - padding, textBounds.Height), new StringFormat());
                    }

                    // Set only for AXActivity rows, so the default content drawing is suppressed
                    // just for them.
                    e.Handled = true;
                }
            }

        }




        /// <summary>
        /// A right click on a cell outside the current selection first selects that cell's
        /// interval, keeping the current resource. The context menu commands and Ctrl+V, which read
        /// SelectedInterval, then act on the clicked cell.
        /// </summary>
        private void AXSchedulerControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SchedulerHitInfo hitInfo = Scheduler.ActiveView.ViewInfo.CalcHitInfo(e.Location, true);
                if (!hitInfo.ViewInfo.Selected)
                {
                    Scheduler.ActiveView.SetSelection(hitInfo.ViewInfo.Interval, Scheduler.ActiveView.SelectedResource);
                }
            }
        }
        /// <summary>
        /// Replaces the scheduler's edit form with the calendar control's DoubleClick action.
        /// Handled is set so the built-in form never opens.
        /// </summary>
        private void Scheduler_EditAppointmentFormShowing(object sender,
AppointmentFormEventArgs e)
        {
            CalendarControl.DoubleClick();
            e.Handled = true;
        }
        /// <summary>
        /// Keeps the caption, the calendar control's interval and the data filter in step with what
        /// the view shows. dataUpdating stops re-entry when the updates below raise this event
        /// again.
        /// </summary>
        void Scheduler_VisibleIntervalChanged(object sender, EventArgs e)
        {
            if (dataUpdating == true) return;
            dataUpdating = true;
            DateTime start = Scheduler.ActiveView.ViewInfo.VisibleIntervals.Start;
            DateTime end = Scheduler.ActiveView.ViewInfo.VisibleIntervals.End;

            // The visible end is exclusive. Taking one second off moves it into the last shown
            // day, so a single day view ending at the next midnight gives start.Day == end.Day.
            end = end.AddSeconds(-1);
            string res = null;
            // Picks the shortest caption: one long date for a single day, day names and numbers
            // plus the long end date within one month, day and month plus the long end date within
            // one year, and two full long dates across years.
            if ((start.Month == end.Month) && (start.Year == end.Year))
            {
                if (start.Day == end.Day)
                {
                    res = string.Format("{0}", end.ToLongDateString());

                }
                else
                {
                    res = string.Format("{0}. - {1}", start.ToString("dddd d"), end.ToLongDateString());
                }
            }
            else
            if (start.Year == end.Year)
            {
                res = string.Format("{0} - {1}", start.ToString("dddd d. MMMM"), end.ToLongDateString());
            }
            else
            {
                res = start.ToLongDateString() + " - " + end.ToLongDateString();
            }
            if (CalendarControl != null)
            {
                // The calendar control receives the adjusted end, one second before the view's
                // exclusive end.
                CalendarControl.IntervalStart = start;
                CalendarControl.IntervalEnd = end;
                CalendarControl.IntervalDescription = res;
            }
            barStaticItem1.Caption = res;
            // Runs after the caption so the source filter follows the new visible range.
            UpdateFilter();
            dataUpdating = false;
        }

        /// <summary>
        /// Collects the Data of every deleted appointment whose row is an AXActivity, deletes them
        /// through the form in one call, saves, and reloads. Only the read-only flag is lifted
        /// here; validations stay as they were.
        /// </summary>
        private void Storage_AppointmentsDeleted(object sender, PersistentObjectsEventArgs e)
        {
            bool ro = CalendarControl.Form.DataSpace.ReadOnly;
            CalendarControl.Form.DataSpace.ReadOnly = false;
            List<IAXDataDescription> deleteobjects = new List<IAXDataDescription>();
            foreach (var item in e.Objects)
            {

                if (item is Appointment)
                {
                    Appointment appointment = (Appointment)item;
                    // Resolves the appointment back to the source row it was built from.
                    // Appointments without an AXActivity row are left out of the deletion.
                    AXActivity oact = Storage.GetObjectRow(appointment) as AXActivity;
                    if (oact != null)
                        deleteobjects.Add(oact.Data);
                }
            }
            CalendarControl.Form.DeleteData(deleteobjects.ToArray());

            if (!this.CalendarControl.Form.DataSpace.Save(true))
            {
                SupervisorCore.ShowException(CalendarControl.Form.DataSpace.Exception);
                CalendarControl.Form.DataSpace.Cancel(false);
            }
            CalendarControl.Form.DataSpace.ReadOnly = ro;
            this.CalendarControl.Form.ReloadData(false);
            this.Scheduler.RefreshData();
        }

        /// <summary>
        /// After a drag, resize or other change, finds each changed activity's data object in the
        /// form's data space and copies the new start, end and subject into it. Everything is saved
        /// in one call. The form is reloaded only when the save fails, after the changes are
        /// cancelled, so a successful edit keeps the storage's appointments as they are.
        /// </summary>
        void Storage_AppointmentsChanged(object sender, PersistentObjectsEventArgs e)
        {
            bool ro = CalendarControl.Form.DataSpace.ReadOnly;
            bool pv = CalendarControl.Form.DataSpace.PerformValidations;
            CalendarControl.Form.DataSpace.ReadOnly = false;
            this.CalendarControl.Form.DataSpace.PerformValidations = false;
            foreach (var item in e.Objects)
            {

                if (item is Appointment)
                {
                    Appointment appointment = (Appointment)item;
                    AXActivity oact = Storage.GetObjectRow(appointment) as AXActivity;
                    if (oact != null)
                    {
                        // Objects that cannot be found in the form's data space are skipped
                        // without any message.
                        IAXObject ao = oact.Data.GetDataObject(CalendarControl.Form.DataSpace);
                        if (ao != null)
                        {
                            ao.SetValue(CalendarControl.Start, appointment.Start);
                            ao.SetValue(CalendarControl.End, appointment.End);
                            // The subject is taken from the activity row, not from the
                            // appointment.
                            ao.SetValue(CalendarControl.Subject, oact.Subject);
                        }
                    }
                }
            }
            if (!this.CalendarControl.Form.DataSpace.Save(true))
            {
                SupervisorCore.ShowException(CalendarControl.Form.DataSpace.Exception);
                CalendarControl.Form.DataSpace.Cancel(false);
                CalendarControl.Form.ReloadData(false);
            }
            CalendarControl.Form.DataSpace.ReadOnly = ro;
            CalendarControl.Form.DataSpace.PerformValidations = pv;
        }



        /// <summary>
        /// Rebuilds the menu every time it opens. Each calendar menu item can expand into several
        /// DXMenuItems, which are inserted in order at the top. Three fixed items are then
        /// appended: map, calendar print, and activity report. Without a calendar control the
        /// cleared menu stays empty.
        /// </summary>
        private void AXSchedulerControl_PopupMenuShowing(object sender, DevExpress.XtraScheduler.PopupMenuShowingEventArgs e)
        {
            e.Menu.Items.Clear();
            int i = 0;
            if (CalendarControl != null)
            {
                foreach (AXMenuItem ci in CalendarControl.GetContextMenu().Items)
                {
                    foreach (DXMenuItem m in AXGridView.GetMenuItem(ci))
                    {
                        e.Menu.Items.Insert(i, m);
                        i++;
                    }
                }

                e.Menu.Items.Add(new DXMenuItem("Ukaž na mapě", new EventHandler(ukaznamape), Supervisor.SmallImages["ViewOnWeb"]));

                e.Menu.Items.Add(new DXMenuItem("Tisk kalendáře", new EventHandler(tiskclick), Torravio.Framework.Supervisor.SmallImages["Print"]));
                e.Menu.Items.Add(new DXMenuItem("Vykaz aktivit", new EventHandler(tiskaktivitclick), Torravio.Framework.Supervisor.SmallImages["Preview"]));
            }


        }
        /// <summary>
        /// Reads the member path "Zakazka.ProvozovnaAdresa.ThisString" from the focused data object
        /// and opens it on a web map. When nothing is focused, or the value is null, nothing
        /// happens.
        /// </summary>
        void ukaznamape(object sender, EventArgs e)
        {
            var o = CalendarControl?.FocusedDataObject;
            if (o != null)
            {

                var url = o.GetValue<String>("Zakazka.ProvozovnaAdresa.ThisString", null);
                if (url != null)
                {
                    if (url != null) SupervisorCore.OpenOnWebMap(url);
                }
                return;
            }
        }
        /// <summary>
        /// Prints the activity report through the calendar form, not through the scheduler.
        /// </summary>
        void tiskaktivitclick(object sender, EventArgs e)
        {
            CalendarControl.Form.Print();
        }
        /// <summary>
        /// Read by the background draw handler. While it is true, appointment fills are skipped so
        /// previews are built without coloured backgrounds.
        /// </summary>
        bool isprinting = false;
        /// <summary>
        /// Chooses output by the active view. Work week and full week build an AXDayReport, with 7
        /// days for full week, and show it modally with no scheduler style. Day, week and month use
        /// built-in styles, and every other view uses a landscape tri-fold style. Each built-in
        /// style is converted to black and white. isprinting stays true for the whole call,
        /// including the modal previews.
        /// </summary>
        void tiskclick(object sender, EventArgs e)
        {
            isprinting = true;
            DevExpress.XtraScheduler.Printing.SchedulerPrintStyle style = null;
            switch (Scheduler.ActiveViewType)
            {
                case SchedulerViewType.Day:
                    style = new DailyPrintStyle() { PrintAllAppointments = true };
                    break;
                case SchedulerViewType.Week:
                    style = new WeeklyPrintStyle() { PrintWeekends = true, PrintAllAppointments = true };
                    break;
                case SchedulerViewType.WorkWeek:
                    AXDayReport rep = new AXDayReport();
                    rep.SchedulerAdapter = new SchedulerControlPrintAdapter(Scheduler);
                    rep.CreateDocument(true);
                    using (ReportPrintTool printTool = new ReportPrintTool(rep, false))
                    {
                        // Invoke the Ribbon Print Preview form modally.
                        printTool.ShowRibbonPreviewDialog();
                    }
                    break;
                case SchedulerViewType.FullWeek:
                    AXDayReport rp = new AXDayReport();
                    rp.DayCount = 7;
                    rp.SchedulerAdapter = new SchedulerControlPrintAdapter(Scheduler);
                    rp.CreateDocument(true);
                    using (ReportPrintTool printTool = new ReportPrintTool(rp, false))
                    {
                        // Invoke the Ribbon Print Preview form modally.
                        printTool.ShowRibbonPreviewDialog();
                    }

                    break;
                case SchedulerViewType.Month:
                    style = new MonthlyPrintStyle() { PrintWeekends = true };
                    break;
                default:
                    style = new TriFoldPrintStyle();
                    style.PageSettings.Landscape = true;
                    break;
            }
            if (style != null)
            {
                style.ColorConverter = new BlackAndWhitePrintColorConverter();
                Scheduler.ActivePrintStyle = style;
                Scheduler.ShowPrintPreview();
            }
            isprinting = false;
        }

        #region Metody

        /// <summary>
        /// Must be called once the hosting site is visible. It sets Shown, then runs the binding
        /// that SetDataSource deferred when it was called earlier.
        /// </summary>
        public virtual void AfterSiteShown()
        {
            Shown = true;
            if (DataLoadRequested)
                SetDataSource();
        }


        #endregion

        #region Vlastnosti
        /// <summary>
        /// While false, SetDataSource only records the request instead of binding.
        /// </summary>
        public bool Shown { get; set; }


        /// <summary>
        /// Set by SetDataSource when it is called before the control has been shown.
        /// </summary>
        public bool DataLoadRequested { get; set; }

        bool _ReadOnly;
        /// <summary>
        /// Turns appointment create, delete, drag and edit on or off together. Copying is always
        /// allowed and the built-in appointment form is never displayed, whatever the value.
        /// </summary>
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set
            {
                if (_ReadOnly == value) return;
                _ReadOnly = value;
                Scheduler.OptionsCustomization.AllowAppointmentCopy = UsedAppointmentType.All;
                Scheduler.OptionsCustomization.AllowDisplayAppointmentForm = AllowDisplayAppointmentForm.Never;
                Scheduler.OptionsCustomization.AllowAppointmentCreate = value ? UsedAppointmentType.None : UsedAppointmentType.All;
                Scheduler.OptionsCustomization.AllowAppointmentDelete = value ? UsedAppointmentType.None : UsedAppointmentType.All;
                Scheduler.OptionsCustomization.AllowAppointmentDrag = value ? UsedAppointmentType.None : UsedAppointmentType.All;
                Scheduler.OptionsCustomization.AllowAppointmentEdit = value ? UsedAppointmentType.None : UsedAppointmentType.All;
            }
        }
        /// <summary>
        /// Backing field for CalendarControl. Every event subscription of this control hangs on the
        /// instance stored here.
        /// </summary>
        AXCalendarControl _CalandarControl;

        /// <summary>
        /// Swapping the calendar control first clears the appointment source and unhooks the old
        /// instance's events. For a new instance, it then applies layout and mappings, binds data
        /// and hooks events. Assigning null, as Dispose does, only detaches.
        /// </summary>
        public AXCalendarControl CalendarControl
        {
            get { return _CalandarControl; }
            set
            {
                if (_CalandarControl == value) return;
                if (_CalandarControl != null)
                {
                    Scheduler.Storage.Appointments.DataSource = null;
                    _CalandarControl.ObjectChanged -= value_ObjectChanged;
                    _CalandarControl.Viewer.DataChanged -= Viewer_DataChanged;
                    CalendarControl.AfterNewDataCreated -= Viewer_AfterNewDataCreated;
                    CalendarControl.BeforeSerialization -= _CalandarControl_BeforeSerialization;
                    CalendarControl.Navigated -= _CalandarControl_Navigated;
                    CalendarControl.RequestRefreshData -= _CalandarControl_RequestRefreshData;
                }
                _CalandarControl = value;
                if (_CalandarControl != null)
                {
                    // UpdateControl runs before SetDataSource so field mappings and resources are
                    // in place before appointments are bound.
                    UpdateControl();
                    SetDataSource();
                    _CalandarControl.ObjectChanged += value_ObjectChanged;
                    _CalandarControl.Viewer.DataChanged += Viewer_DataChanged;
                    CalendarControl.AfterNewDataCreated += Viewer_AfterNewDataCreated;
                    CalendarControl.BeforeSerialization += _CalandarControl_BeforeSerialization;
                    CalendarControl.Navigated += _CalandarControl_Navigated;
                    CalendarControl.RequestRefreshData += _CalandarControl_RequestRefreshData;
                }
            }
        }

        /// <summary>
        /// Only repaints the control. It does not re-query or rebind data.
        /// </summary>
        private void _CalandarControl_RequestRefreshData(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// The scheduler has no jump to the first or last appointment here. First behaves like
        /// Prior, and Last like Next, each moving the selection by one appointment.
        /// </summary>
        private void _CalandarControl_Navigated(object sender, NavigateTypeEnum navType)
        {
            switch (navType)
            {
                case NavigateTypeEnum.First:
                    Scheduler.SelectPrevAppointment();
                    break;
                case NavigateTypeEnum.Prior:
                    Scheduler.SelectPrevAppointment();
                    break;
                case NavigateTypeEnum.Next:
                    Scheduler.SelectNextAppointment();
                    break;
                case NavigateTypeEnum.Last:
                    Scheduler.SelectNextAppointment();
                    break;
            }
        }

        /// <summary>
        /// Stores the scheduler's current layout in the calendar control just before that control
        /// is serialized, so view settings persist with it.
        /// </summary>
        private void _CalandarControl_BeforeSerialization(object sender, EventArgs e)
        {
            if (CalendarControl != null)
                CalendarControl.Layout = XmlLayout;
        }

        /// <summary>
        /// The getter saves the scheduler layout to memory and loads it back as an XElement. The
        /// setter writes the element into memory and restores the scheduler from it. Null is
        /// ignored, and errors are shown instead of thrown.
        /// </summary>
        public System.Xml.Linq.XElement XmlLayout
        {
            get
            {

                using (MemoryStream stream = new MemoryStream())
                {
                    this.Scheduler.SaveLayoutToStream(stream);
                    // Rewinds so the reader starts at the beginning of what was just written.
                    stream.Seek(0, SeekOrigin.Begin);
                    var reader = System.Xml.XmlReader.Create(stream);
                    reader.MoveToContent();
                    return System.Xml.Linq.XElement.Load(reader);
                }
            }
            set
            {

                if (value != null)
                {
                    try
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            var reader = value.CreateReader();
                            reader.MoveToContent();
                            // Disposing the writer flushes its buffer into the stream before the
                            // stream is rewound and read.
                            using (var writer = System.Xml.XmlWriter.Create(stream))
                            {
                                writer.WriteNode(reader, true);
                            }
                            stream.Seek(0, SeekOrigin.Begin);
                            this.Scheduler.RestoreLayoutFromStream(stream);

                            // The user's work time is applied after the restore, so it overrides
                            // whatever hours the stored layout carried.
                            var workTime = Torravio.Framework.SupervisorCore.ApplicationSupervisor.GetUserWorkTime();

                            if (workTime != null)
                            {
                                this.Scheduler.WorkWeekView.WorkTime = new TimeOfDayInterval(workTime.Item1, workTime.Item2);
                            }


                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.ShowException(ex);
                    }
                }
            }
        }



        /// <summary>
        /// Binding is deferred until the control has been shown. After that, the filter is applied
        /// first so the query uses the current visible window. An XPO collection that is not loaded
        /// yet, with LoadDataAsync on, loads asynchronously and binds in the callback; everything
        /// else binds at once.
        /// </summary>
        private void SetDataSource()
        {
            if (!Shown)
            {
                DataLoadRequested = true;
                return;
            }
            UpdateFilter();
            if (CalendarControl.LoadDataAsync && this.CalendarControl.Viewer != null && this.CalendarControl.Viewer.Data is XPBaseCollection && !((XPBaseCollection)this.CalendarControl.Viewer.Data).IsLoaded)
            {
                ((XPBaseCollection)this.CalendarControl.Viewer.Data).LoadAsync(CallBackLoadPersons);
            }
            else
            {
                SetData();
            }
        }

        /// <summary>
        /// Does nothing when the viewer has no data. Otherwise it drops the old binding and binds
        /// the new data. XPView rows are wrapped as AXActivity objects, and any other data is bound
        /// as it is. Errors are shown, and the focused object is cleared afterwards.
        /// </summary>
        private void SetData()
        {
            if (this.CalendarControl.Viewer.Data != null)
            {
                // Updates are suspended only when something was already bound, so the first bind
                // is not wrapped in BeginUpdate and EndUpdate.
                bool rebegin = Scheduler.Storage.Appointments.DataSource != null;
                if (rebegin)
                    Scheduler.BeginUpdate();
                Scheduler.Storage.Appointments.DataSource = null;
                try
                {
                    if (this.CalendarControl.Viewer.Data is XPView)
                    {
                        var apps = ((XPView)this.CalendarControl.Viewer.Data).Cast<ViewRecord>().Select(x =>
                        {
                            return new AXActivity(x);
                        }).ToList();
                        if (apps.Any())
                        {
                            // Statuses are rebuilt only when there are rows, so an empty result
                            // keeps the previous statuses.
                            Storage.Appointments.Statuses.Clear();
                            // Distinct compares the anonymous pairs by both members. Each colour
                            // and status combination becomes one custom status, with the status
                            // value as its id and captions and the colour as its brush.
                            var pairs = apps.Select(x => new { color = x.Color, status = x.Status }).Distinct();
                            foreach (var item in pairs)
                            {
                                Storage.Appointments.Statuses.Add(item.status, AppointmentStatusType.Custom, item.status, item.status, new SolidBrush(item.color));
                            }
                        }

                        Scheduler.Storage.Appointments.DataSource = apps;
                    }
                    else
                    {
                        Scheduler.Storage.Appointments.DataSource = this.CalendarControl.Viewer.Data;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                this.CalendarControl.FocusedObject = null;
                if (rebegin)
                    Scheduler.EndUpdate();
            }
        }

        /// <summary>
        /// Sets the "axCalendar" system filter so only records with Start at least one month before
        /// the visible start and End at most one month after the visible end are loaded. An
        /// activity starting before that window is left out even if it ends inside it. Setting the
        /// same key again replaces the previous window.
        /// </summary>
        private void UpdateFilter()
        {
            DateTime start = Scheduler.ActiveView.ViewInfo.VisibleIntervals.Start;
            DateTime end = Scheduler.ActiveView.ViewInfo.VisibleIntervals.End;
            if (this.CalendarControl != null && this.CalendarControl.Viewer.DataSource != null)
                this.CalendarControl.Viewer.DataSource.Filters.SystemFilters.SetFilter(
                    new BinaryOperator(CalendarControl.Start, start.AddMonths(-1), BinaryOperatorType.GreaterOrEqual) &
                    new BinaryOperator(CalendarControl.End, end.AddMonths(1), BinaryOperatorType.LessOrEqual)
                , "axCalendar");
        }

        /// <summary>
        /// Ignores the load results and any exception, and binds whatever the viewer's data now
        /// holds.
        /// </summary>
        private void CallBackLoadPersons(ICollection[] result, Exception ex)
        {
            SetData();
        }


        /// <summary>
        /// Detaches from the calendar control before disposing components, so none of its events
        /// reach a disposed scheduler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CalendarControl = null;
                arrangeBar1?.Dispose();
                bar3?.Dispose();
                barAndDockingController1?.Dispose();
                barButtonItem1?.Dispose();
                barDockControlBottom?.Dispose();
                barDockControlLeft?.Dispose();
                barDockControlRight?.Dispose();
                barDockControlTop?.Dispose();
                barEditItem1?.Dispose();
                barManager1?.Dispose();
                barStaticItem1?.Dispose();
                components?.Dispose();
                dateNavigator1?.Dispose();
                deleteAppointmentsItem1?.Dispose();
                deleteOccurrenceItem1?.Dispose();
                deleteSeriesItem1?.Dispose();
                editAppointmentQueryItem1?.Dispose();
                editOccurrenceUICommandItem1?.Dispose();
                editSeriesUICommandItem1?.Dispose();
                groupByDateItem1?.Dispose();
                groupByNoneItem1?.Dispose();
                groupByResourceItem1?.Dispose();
                changeAppointmentLabelItem1?.Dispose();
                changeAppointmentReminderItem1?.Dispose();
                changeAppointmentStatusItem1?.Dispose();
                changeScaleWidthItem1?.Dispose();
                checkButton1?.Dispose();
                checkButton2?.Dispose();
                checkButton3?.Dispose();
                checkButton4?.Dispose();
                checkButton5?.Dispose();
                imageCollection1?.Dispose();
                labelControl1?.Dispose();
                layoutBar1?.Dispose();
                navigateViewBackwardItem1?.Dispose();
                navigateViewForwardItem1?.Dispose();
                newAppointmentItem1?.Dispose();
                newRecurringAppointmentItem1?.Dispose();
                openScheduleItem1?.Dispose();
                panelControl1?.Dispose();
                panelControl2?.Dispose();
                printItem1?.Dispose();
                printPageSetupItem1?.Dispose();
                printPreviewItem1?.Dispose();
                repositoryItemDuration1?.Dispose();
                repositoryItemCheckedComboBoxEdit1?.Dispose();
                repositoryItemCheckedComboBoxEdit2?.Dispose();
                repositoryItemCheckedComboBoxEdit3?.Dispose();
                repositoryItemCheckedComboBoxEdit4?.Dispose();
                repositoryItemSpinEdit1?.Dispose();
                saveScheduleItem1?.Dispose();
                Scheduler?.Dispose();
                schedulerBarController1?.Dispose();
                simpleButton1?.Dispose();
                simpleButton2?.Dispose();
                splitAppointmentItem1?.Dispose();
                Storage?.Dispose();
                switchShowWorkTimeOnlyItem1?.Dispose();
                switchTimeScalesCaptionItem1?.Dispose();
                switchTimeScalesItem1?.Dispose();
                switchToDayViewItem1?.Dispose();
                switchToFullWeekViewItem1?.Dispose();
                switchToGanttViewItem1?.Dispose();
                switchToMonthViewItem1?.Dispose();
                switchToTimelineViewItem1?.Dispose();
                switchToWeekViewItem1?.Dispose();
                switchToWorkWeekViewItem1?.Dispose();
                toggleRecurrenceItem1?.Dispose();
                viewZoomInItem1?.Dispose();
                viewZoomOutItem1?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A record created through the calendar control gets the start and end of the scheduler's
        /// current selection.
        /// </summary>
        private void Viewer_AfterNewDataCreated(object sender, FocusedObjectChangedEventArgs e)
        {
            if (e.Data is AXDataObject)
            {
                var o = (AXDataObject)e.Data;
                o.SetMemberValue(CalendarControl.Start, Scheduler.SelectedInterval.Start);
                o.SetMemberValue(CalendarControl.End, Scheduler.SelectedInterval.End);
            }
        }

        /// <summary>
        /// Rebinds whenever the viewer's data changes. Before the control is shown this only
        /// records the request.
        /// </summary>
        private void Viewer_DataChanged(object sender, EventArgs e)
        {
            SetDataSource();
        }

        /// <summary>
        /// Only a reset or a change of CalendarVisible triggers UpdateControl, which also reapplies
        /// the stored layout.
        /// </summary>
        private void value_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(nameof(AXCalendarControl.CalendarVisible)))
                UpdateControl();
        }

        /// <summary>
        /// Applies the calendar control's stored layout, shows or hides the date navigator, and
        /// maps appointment fields to fixed member names. Without a resource member, grouping is
        /// turned off. With one, resources are loaded as an XPView of Oid and ThisString from the
        /// resource class and appointments are grouped by them. It ends by moving the view to
        /// today.
        /// </summary>
        public void UpdateControl()
        {
            if (CalendarControl != null)
            {
                // The layout is restored before the mappings and group type are set below.
                XmlLayout = CalendarControl.Layout;
                this.Scheduler.OptionsView.ResourceHeaders.RotateCaption = false;
                this.dateNavigator1.Visible = CalendarControl.CalendarVisible;
                this.Scheduler.Storage.Appointments.Mappings.AppointmentId = "AppointmentID";
                this.Scheduler.Storage.Appointments.Mappings.AllDay = "AllDay";
                this.Scheduler.Storage.Appointments.Mappings.Subject = "Description";
                this.Scheduler.Storage.Appointments.Mappings.Start = "Start";
                this.Scheduler.Storage.Appointments.Mappings.End = "End";
                this.Scheduler.Storage.Appointments.Mappings.Status = "Status";
                if (String.IsNullOrWhiteSpace(CalendarControl.ResourcesMemberField))
                {
                    this.Scheduler.Storage.Appointments.Mappings.ResourceId = null;
                    this.Scheduler.Storage.Resources.DataSource = null;
                    this.Scheduler.GroupType = SchedulerGroupType.None;
                }
                else
                {
                    string fn = CalendarControl.ResourcesMemberField;
                    this.Scheduler.Storage.Appointments.Mappings.ResourceId = fn;
                    this.Scheduler.Storage.Resources.Mappings.Id = "Oid";
                    string fc = CalendarControl.REsourceCaption;
                    this.Scheduler.Storage.Resources.Mappings.Caption = "ThisString";
                    // The XPView property list is built from the two mapping names, giving
                    // "Oid,ThisString".
                    Scheduler.Storage.Resources.DataSource = new XPView(CalendarControl.Viewer.DataSpace, CalendarControl.GetResourceClassInfo(), $"{Scheduler.Storage.Resources.Mappings.Id},{Scheduler.Storage.Resources.Mappings.Caption}", null);
                    this.Scheduler.GroupType = SchedulerGroupType.Resource;
                    Scheduler.Storage.FilterResource += Storage_FilterResource;
                }
                Scheduler.GoToToday();
            }
        }

        /// <summary>
        /// Hides every resource that has no appointment in the storage. Both ids are cast to int,
        /// so ResourceId and Resource.Id must each hold a boxed int, or the cast throws.
        /// </summary>
        private void Storage_FilterResource(object sender, PersistentObjectCancelEventArgs e)
        {
            var res = Scheduler.Storage.Appointments.Items.Any(a => (int)a.ResourceId == (int)((Resource)e.Object).Id);
            e.Cancel = !res;
        }
        #endregion


        #region components
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraScheduler.SchedulerStorage Storage;
        private DevExpress.XtraScheduler.DateNavigator dateNavigator1;
        internal DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraScheduler.UI.NewAppointmentItem newAppointmentItem1;
        private DevExpress.XtraScheduler.UI.NewRecurringAppointmentItem newRecurringAppointmentItem1;
        private DevExpress.XtraScheduler.UI.NavigateViewBackwardItem navigateViewBackwardItem1;
        private DevExpress.XtraScheduler.UI.NavigateViewForwardItem navigateViewForwardItem1;
        private DevExpress.XtraScheduler.UI.ViewZoomInItem viewZoomInItem1;
        private DevExpress.XtraScheduler.UI.ViewZoomOutItem viewZoomOutItem1;
        private DevExpress.XtraScheduler.UI.SplitAppointmentItem splitAppointmentItem1;
        private DevExpress.XtraScheduler.UI.SwitchToDayViewItem switchToDayViewItem1;
        private DevExpress.XtraScheduler.UI.SwitchToWorkWeekViewItem switchToWorkWeekViewItem1;
        private DevExpress.XtraScheduler.UI.SwitchToWeekViewItem switchToWeekViewItem1;
        private DevExpress.XtraScheduler.UI.SwitchToMonthViewItem switchToMonthViewItem1;
        private DevExpress.XtraScheduler.UI.SwitchToTimelineViewItem switchToTimelineViewItem1;
        private DevExpress.XtraScheduler.UI.GroupByNoneItem groupByNoneItem1;
        private DevExpress.XtraScheduler.UI.GroupByDateItem groupByDateItem1;
        private DevExpress.XtraScheduler.UI.GroupByResourceItem groupByResourceItem1;
        private DevExpress.XtraScheduler.UI.SwitchTimeScalesItem switchTimeScalesItem1;
        private DevExpress.XtraScheduler.UI.ChangeScaleWidthItem changeScaleWidthItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private DevExpress.XtraScheduler.UI.SwitchTimeScalesCaptionItem switchTimeScalesCaptionItem1;
        private DevExpress.XtraScheduler.UI.LayoutBar layoutBar1;
        private DevExpress.XtraScheduler.UI.SwitchShowWorkTimeOnlyItem switchShowWorkTimeOnlyItem1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.CheckButton checkButton4;
        private DevExpress.XtraEditors.CheckButton checkButton1;
        private DevExpress.XtraEditors.CheckButton checkButton2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.CheckButton checkButton3;
        private DevExpress.XtraEditors.CheckButton checkButton5;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraScheduler.UI.OpenScheduleItem openScheduleItem1;
        private DevExpress.XtraScheduler.UI.SaveScheduleItem saveScheduleItem1;
        private DevExpress.XtraScheduler.UI.PrintPreviewItem printPreviewItem1;
        private DevExpress.XtraScheduler.UI.PrintItem printItem1;
        private DevExpress.XtraScheduler.UI.PrintPageSetupItem printPageSetupItem1;
        private DevExpress.XtraScheduler.UI.EditAppointmentQueryItem editAppointmentQueryItem1;
        private DevExpress.XtraScheduler.UI.EditOccurrenceUICommandItem editOccurrenceUICommandItem1;
        private DevExpress.XtraScheduler.UI.EditSeriesUICommandItem editSeriesUICommandItem1;
        private DevExpress.XtraScheduler.UI.DeleteAppointmentsItem deleteAppointmentsItem1;
        private DevExpress.XtraScheduler.UI.DeleteOccurrenceItem deleteOccurrenceItem1;
        private DevExpress.XtraScheduler.UI.DeleteSeriesItem deleteSeriesItem1;
        private DevExpress.XtraScheduler.UI.ChangeAppointmentStatusItem changeAppointmentStatusItem1;
        private DevExpress.XtraScheduler.UI.ChangeAppointmentLabelItem changeAppointmentLabelItem1;
        private DevExpress.XtraScheduler.UI.ToggleRecurrenceItem toggleRecurrenceItem1;
        private DevExpress.XtraScheduler.UI.ChangeAppointmentReminderItem changeAppointmentReminderItem1;
        private DevExpress.XtraScheduler.UI.RepositoryItemDuration repositoryItemDuration1;
        private DevExpress.XtraScheduler.UI.SchedulerBarController schedulerBarController1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraScheduler.UI.ArrangeBar arrangeBar1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraScheduler.UI.SwitchToFullWeekViewItem switchToFullWeekViewItem1;
        private DevExpress.XtraScheduler.UI.SwitchToGanttViewItem switchToGanttViewItem1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit4;
        private DevExpress.Utils.ImageCollection imageCollection1;
        /// <summary>
        /// Re-entry guard for Scheduler_VisibleIntervalChanged. It is true only while that handler
        /// is running.
        /// </summary>
        private bool dataUpdating = false;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        /// <summary>
        /// Public so code outside this control can reach the scheduler directly.
        /// </summary>
        public DevExpress.XtraScheduler.SchedulerControl Scheduler;
        /// <summary>
        /// Builds the scheduler, storage, bars, date navigator and hidden button panel. It binds
        /// the scheduler to Storage, links the bar items to scheduler commands through
        /// schedulerBarController1, docks the date navigator on the right, and hooks
        /// SelectionChanged and the item handlers below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraScheduler.TimeRuler timeRuler1 = new DevExpress.XtraScheduler.TimeRuler();
            DevExpress.XtraScheduler.TimeRuler timeRuler2 = new DevExpress.XtraScheduler.TimeRuler();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AXSchedulerControl));
            this.Scheduler = new DevExpress.XtraScheduler.SchedulerControl();
            this.Storage = new DevExpress.XtraScheduler.SchedulerStorage(this.components);
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.layoutBar1 = new DevExpress.XtraScheduler.UI.LayoutBar();
            this.navigateViewBackwardItem1 = new DevExpress.XtraScheduler.UI.NavigateViewBackwardItem();
            this.navigateViewForwardItem1 = new DevExpress.XtraScheduler.UI.NavigateViewForwardItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.viewZoomInItem1 = new DevExpress.XtraScheduler.UI.ViewZoomInItem();
            this.viewZoomOutItem1 = new DevExpress.XtraScheduler.UI.ViewZoomOutItem();
            this.switchToDayViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToDayViewItem();
            this.switchToWorkWeekViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToWorkWeekViewItem();
            this.switchToFullWeekViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToFullWeekViewItem();
            this.switchToWeekViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToWeekViewItem();
            this.switchToMonthViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToMonthViewItem();
            this.switchToTimelineViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToTimelineViewItem();
            this.switchShowWorkTimeOnlyItem1 = new DevExpress.XtraScheduler.UI.SwitchShowWorkTimeOnlyItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.openScheduleItem1 = new DevExpress.XtraScheduler.UI.OpenScheduleItem();
            this.saveScheduleItem1 = new DevExpress.XtraScheduler.UI.SaveScheduleItem();
            this.printPreviewItem1 = new DevExpress.XtraScheduler.UI.PrintPreviewItem();
            this.printItem1 = new DevExpress.XtraScheduler.UI.PrintItem();
            this.printPageSetupItem1 = new DevExpress.XtraScheduler.UI.PrintPageSetupItem();
            this.newAppointmentItem1 = new DevExpress.XtraScheduler.UI.NewAppointmentItem();
            this.newRecurringAppointmentItem1 = new DevExpress.XtraScheduler.UI.NewRecurringAppointmentItem();
            this.groupByNoneItem1 = new DevExpress.XtraScheduler.UI.GroupByNoneItem();
            this.groupByDateItem1 = new DevExpress.XtraScheduler.UI.GroupByDateItem();
            this.groupByResourceItem1 = new DevExpress.XtraScheduler.UI.GroupByResourceItem();
            this.switchTimeScalesItem1 = new DevExpress.XtraScheduler.UI.SwitchTimeScalesItem();
            this.changeScaleWidthItem1 = new DevExpress.XtraScheduler.UI.ChangeScaleWidthItem();
            this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.switchTimeScalesCaptionItem1 = new DevExpress.XtraScheduler.UI.SwitchTimeScalesCaptionItem();
            this.editAppointmentQueryItem1 = new DevExpress.XtraScheduler.UI.EditAppointmentQueryItem();
            this.editOccurrenceUICommandItem1 = new DevExpress.XtraScheduler.UI.EditOccurrenceUICommandItem();
            this.editSeriesUICommandItem1 = new DevExpress.XtraScheduler.UI.EditSeriesUICommandItem();
            this.deleteAppointmentsItem1 = new DevExpress.XtraScheduler.UI.DeleteAppointmentsItem();
            this.deleteOccurrenceItem1 = new DevExpress.XtraScheduler.UI.DeleteOccurrenceItem();
            this.deleteSeriesItem1 = new DevExpress.XtraScheduler.UI.DeleteSeriesItem();
            this.splitAppointmentItem1 = new DevExpress.XtraScheduler.UI.SplitAppointmentItem();
            this.changeAppointmentStatusItem1 = new DevExpress.XtraScheduler.UI.ChangeAppointmentStatusItem();
            this.changeAppointmentLabelItem1 = new DevExpress.XtraScheduler.UI.ChangeAppointmentLabelItem();
            this.toggleRecurrenceItem1 = new DevExpress.XtraScheduler.UI.ToggleRecurrenceItem();
            this.changeAppointmentReminderItem1 = new DevExpress.XtraScheduler.UI.ChangeAppointmentReminderItem();
            this.repositoryItemDuration1 = new DevExpress.XtraScheduler.UI.RepositoryItemDuration();
            this.switchToGanttViewItem1 = new DevExpress.XtraScheduler.UI.SwitchToGanttViewItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemCheckedComboBoxEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.repositoryItemCheckedComboBoxEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.repositoryItemCheckedComboBoxEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.repositoryItemCheckedComboBoxEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.dateNavigator1 = new DevExpress.XtraScheduler.DateNavigator();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.checkButton5 = new DevExpress.XtraEditors.CheckButton();
            this.checkButton3 = new DevExpress.XtraEditors.CheckButton();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.checkButton2 = new DevExpress.XtraEditors.CheckButton();
            this.checkButton1 = new DevExpress.XtraEditors.CheckButton();
            this.checkButton4 = new DevExpress.XtraEditors.CheckButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.schedulerBarController1 = new DevExpress.XtraScheduler.UI.SchedulerBarController(this.components);
            this.arrangeBar1 = new DevExpress.XtraScheduler.UI.ArrangeBar();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.Scheduler)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Storage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDuration1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateNavigator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateNavigator1.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerBarController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // Scheduler
            // 
            this.Scheduler.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.Scheduler.DataStorage = this.Storage;
            this.Scheduler.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Scheduler.Location = new System.Drawing.Point(0, 5);
            this.Scheduler.Margin = new System.Windows.Forms.Padding(5);
            this.Scheduler.MenuManager = this.barManager1;
            this.Scheduler.Name = "Scheduler";
            this.Scheduler.Padding = new System.Windows.Forms.Padding(5);
            this.Scheduler.Size = new System.Drawing.Size(700, 620);
            this.Scheduler.Start = new System.DateTime(1977, 8, 28, 0, 0, 0, 0);
            this.Scheduler.TabIndex = 0;
            this.Scheduler.Text = "schedulerControl1";
            timeRuler1.TimeZoneId = "Central Europe Standard Time";
            timeRuler1.UseClientTimeZone = false;
            this.Scheduler.Views.DayView.TimeRulers.Add(timeRuler1);
            this.Scheduler.Views.FullWeekView.Enabled = true;
            timeRuler2.TimeZoneId = "Central Europe Standard Time";
            timeRuler2.UseClientTimeZone = false;
            this.Scheduler.Views.WorkWeekView.TimeRulers.Add(timeRuler2);
            this.Scheduler.Views.YearView.UseOptimizedScrolling = false;
            this.Scheduler.SelectionChanged += new System.EventHandler(this.Scheduler_SelectionChanged);
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar3,
            this.layoutBar1});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.openScheduleItem1,
            this.saveScheduleItem1,
            this.printPreviewItem1,
            this.printItem1,
            this.printPageSetupItem1,
            this.newAppointmentItem1,
            this.newRecurringAppointmentItem1,
            this.navigateViewBackwardItem1,
            this.navigateViewForwardItem1,
            this.viewZoomInItem1,
            this.viewZoomOutItem1,
            this.switchToDayViewItem1,
            this.switchToWorkWeekViewItem1,
            this.switchToWeekViewItem1,
            this.switchToMonthViewItem1,
            this.switchToTimelineViewItem1,
            this.groupByNoneItem1,
            this.groupByDateItem1,
            this.groupByResourceItem1,
            this.switchTimeScalesItem1,
            this.changeScaleWidthItem1,
            this.switchTimeScalesCaptionItem1,
            this.switchShowWorkTimeOnlyItem1,
            this.editAppointmentQueryItem1,
            this.editOccurrenceUICommandItem1,
            this.editSeriesUICommandItem1,
            this.deleteAppointmentsItem1,
            this.deleteOccurrenceItem1,
            this.deleteSeriesItem1,
            this.splitAppointmentItem1,
            this.changeAppointmentStatusItem1,
            this.changeAppointmentLabelItem1,
            this.toggleRecurrenceItem1,
            this.changeAppointmentReminderItem1,
            this.barStaticItem1,
            this.barButtonItem1,
            this.switchToFullWeekViewItem1,
            this.switchToGanttViewItem1,
            this.barEditItem1});
            this.barManager1.MaxItemId = 47;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEdit1,
            this.repositoryItemDuration1,
            this.repositoryItemCheckedComboBoxEdit1,
            this.repositoryItemCheckedComboBoxEdit2,
            this.repositoryItemCheckedComboBoxEdit3,
            this.repositoryItemCheckedComboBoxEdit4});
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // layoutBar1
            // 
            this.layoutBar1.Control = this.Scheduler;
            this.layoutBar1.DockCol = 0;
            this.layoutBar1.DockRow = 0;
            this.layoutBar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.layoutBar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.navigateViewBackwardItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.navigateViewForwardItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.viewZoomInItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.viewZoomOutItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToDayViewItem1, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToWorkWeekViewItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToFullWeekViewItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToWeekViewItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToMonthViewItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToTimelineViewItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchShowWorkTimeOnlyItem1, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1, true)});
            this.layoutBar1.OptionsBar.DrawBorder = false;
            this.layoutBar1.OptionsBar.DrawDragBorder = false;
            this.layoutBar1.OptionsBar.UseWholeRow = true;
            // 
            // navigateViewBackwardItem1
            // 
            this.navigateViewBackwardItem1.Id = 2;
            this.navigateViewBackwardItem1.ImageOptions.ImageIndex = 0;
            this.navigateViewBackwardItem1.Name = "navigateViewBackwardItem1";
            // 
            // navigateViewForwardItem1
            // 
            this.navigateViewForwardItem1.Id = 3;
            this.navigateViewForwardItem1.ImageOptions.ImageIndex = 1;
            this.navigateViewForwardItem1.Name = "navigateViewForwardItem1";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barStaticItem1.Caption = "barStaticItem1";
            this.barStaticItem1.Id = 39;
            this.barStaticItem1.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // viewZoomInItem1
            // 
            this.viewZoomInItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.viewZoomInItem1.Id = 5;
            this.viewZoomInItem1.ImageOptions.ImageUri.Uri = "ZoomIn";
            this.viewZoomInItem1.Name = "viewZoomInItem1";
            // 
            // viewZoomOutItem1
            // 
            this.viewZoomOutItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.viewZoomOutItem1.Id = 6;
            this.viewZoomOutItem1.ImageOptions.ImageUri.Uri = "ZoomOut";
            this.viewZoomOutItem1.Name = "viewZoomOutItem1";
            // 
            // switchToDayViewItem1
            // 
            this.switchToDayViewItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchToDayViewItem1.Id = 8;
            this.switchToDayViewItem1.ImageOptions.ImageUri.Uri = "DayView";
            this.switchToDayViewItem1.Name = "switchToDayViewItem1";
            // 
            // switchToWorkWeekViewItem1
            // 
            this.switchToWorkWeekViewItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchToWorkWeekViewItem1.Id = 9;
            this.switchToWorkWeekViewItem1.Name = "switchToWorkWeekViewItem1";
            // 
            // switchToFullWeekViewItem1
            // 
            this.switchToFullWeekViewItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchToFullWeekViewItem1.Id = 41;
            this.switchToFullWeekViewItem1.Name = "switchToFullWeekViewItem1";
            // 
            // switchToWeekViewItem1
            // 
            this.switchToWeekViewItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchToWeekViewItem1.Id = 10;
            this.switchToWeekViewItem1.Name = "switchToWeekViewItem1";
            this.switchToWeekViewItem1.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.switchToWeekViewItem1_CheckedChanged);
            // 
            // switchToMonthViewItem1
            // 
            this.switchToMonthViewItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchToMonthViewItem1.Id = 11;
            this.switchToMonthViewItem1.Name = "switchToMonthViewItem1";
            // 
            // switchToTimelineViewItem1
            // 
            this.switchToTimelineViewItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchToTimelineViewItem1.Id = 12;
            this.switchToTimelineViewItem1.Name = "switchToTimelineViewItem1";
            // 
            // switchShowWorkTimeOnlyItem1
            // 
            this.switchShowWorkTimeOnlyItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.switchShowWorkTimeOnlyItem1.Id = 21;
            this.switchShowWorkTimeOnlyItem1.Name = "switchShowWorkTimeOnlyItem1";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barButtonItem1.Caption = "Zobrazovat kalendář";
            this.barButtonItem1.Id = 40;
            this.barButtonItem1.ImageOptions.ImageUri.Uri = "icon%20builder/actions_calendar";
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(924, 30);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 655);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(924, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 30);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 625);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(924, 30);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 625);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertGalleryImage("prev_16x16.png", "images/arrows/prev_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/arrows/prev_16x16.png"), 0);
            this.imageCollection1.Images.SetKeyName(0, "prev_16x16.png");
            this.imageCollection1.InsertGalleryImage("next_16x16.png", "images/arrows/next_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/arrows/next_16x16.png"), 1);
            this.imageCollection1.Images.SetKeyName(1, "next_16x16.png");
            this.imageCollection1.InsertGalleryImage("zoomin_16x16.png", "images/zoom/zoomin_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/zoom/zoomin_16x16.png"), 2);
            this.imageCollection1.Images.SetKeyName(2, "zoomin_16x16.png");
            this.imageCollection1.InsertGalleryImage("zoomout_16x16.png", "images/zoom/zoomout_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/zoom/zoomout_16x16.png"), 3);
            this.imageCollection1.Images.SetKeyName(3, "zoomout_16x16.png");
            this.imageCollection1.InsertGalleryImage("dayview_16x16.png", "images/scheduling/dayview_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/dayview_16x16.png"), 4);
            this.imageCollection1.Images.SetKeyName(4, "dayview_16x16.png");
            this.imageCollection1.InsertGalleryImage("workweekview_16x16.png", "images/scheduling/workweekview_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/workweekview_16x16.png"), 5);
            this.imageCollection1.Images.SetKeyName(5, "workweekview_16x16.png");
            this.imageCollection1.InsertGalleryImage("weekview_16x16.png", "images/scheduling/weekview_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/weekview_16x16.png"), 6);
            this.imageCollection1.Images.SetKeyName(6, "weekview_16x16.png");
            this.imageCollection1.InsertGalleryImage("fullweekview_16x16.png", "images/scheduling/fullweekview_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/fullweekview_16x16.png"), 7);
            this.imageCollection1.Images.SetKeyName(7, "fullweekview_16x16.png");
            this.imageCollection1.InsertGalleryImage("monthview_16x16.png", "images/scheduling/monthview_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/monthview_16x16.png"), 8);
            this.imageCollection1.Images.SetKeyName(8, "monthview_16x16.png");
            this.imageCollection1.InsertGalleryImage("timelineview_16x16.png", "images/scheduling/timelineview_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/timelineview_16x16.png"), 9);
            this.imageCollection1.Images.SetKeyName(9, "timelineview_16x16.png");
            this.imageCollection1.InsertGalleryImage("calendar_16x16.png", "images/scheduling/calendar_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/calendar_16x16.png"), 10);
            this.imageCollection1.Images.SetKeyName(10, "calendar_16x16.png");
            this.imageCollection1.InsertGalleryImage("showworktimeonly_16x16.png", "images/scheduling/showworktimeonly_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/showworktimeonly_16x16.png"), 11);
            this.imageCollection1.Images.SetKeyName(11, "showworktimeonly_16x16.png");
            this.imageCollection1.InsertGalleryImage("employee_16x16.png", "images/people/employee_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/people/employee_16x16.png"), 12);
            this.imageCollection1.Images.SetKeyName(12, "employee_16x16.png");
            this.imageCollection1.InsertGalleryImage("switchtimescalesto_16x16.png", "images/scheduling/switchtimescalesto_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/switchtimescalesto_16x16.png"), 13);
            this.imageCollection1.Images.SetKeyName(13, "switchtimescalesto_16x16.png");
            this.imageCollection1.InsertGalleryImage("colors_16x16.png", "images/miscellaneous/colors_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/miscellaneous/colors_16x16.png"), 14);
            this.imageCollection1.Images.SetKeyName(14, "colors_16x16.png");
            this.imageCollection1.InsertGalleryImage("show_16x16.png", "images/actions/show_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/show_16x16.png"), 15);
            this.imageCollection1.Images.SetKeyName(15, "show_16x16.png");
            this.imageCollection1.InsertGalleryImage("cards_16x16.png", "images/grid/cards_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/grid/cards_16x16.png"), 16);
            this.imageCollection1.Images.SetKeyName(16, "cards_16x16.png");
            this.imageCollection1.InsertGalleryImage("weekend_16x16.png", "images/scheduling/weekend_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/scheduling/weekend_16x16.png"), 17);
            this.imageCollection1.Images.SetKeyName(17, "weekend_16x16.png");
            // 
            // openScheduleItem1
            // 
            this.openScheduleItem1.Id = 24;
            this.openScheduleItem1.Name = "openScheduleItem1";
            // 
            // saveScheduleItem1
            // 
            this.saveScheduleItem1.Id = 25;
            this.saveScheduleItem1.Name = "saveScheduleItem1";
            // 
            // printPreviewItem1
            // 
            this.printPreviewItem1.Id = 26;
            this.printPreviewItem1.Name = "printPreviewItem1";
            // 
            // printItem1
            // 
            this.printItem1.Id = 27;
            this.printItem1.Name = "printItem1";
            // 
            // printPageSetupItem1
            // 
            this.printPageSetupItem1.Id = 28;
            this.printPageSetupItem1.Name = "printPageSetupItem1";
            // 
            // newAppointmentItem1
            // 
            this.newAppointmentItem1.Id = 0;
            this.newAppointmentItem1.Name = "newAppointmentItem1";
            // 
            // newRecurringAppointmentItem1
            // 
            this.newRecurringAppointmentItem1.Id = 1;
            this.newRecurringAppointmentItem1.Name = "newRecurringAppointmentItem1";
            // 
            // groupByNoneItem1
            // 
            this.groupByNoneItem1.Id = 14;
            this.groupByNoneItem1.Name = "groupByNoneItem1";
            // 
            // groupByDateItem1
            // 
            this.groupByDateItem1.Id = 15;
            this.groupByDateItem1.Name = "groupByDateItem1";
            // 
            // groupByResourceItem1
            // 
            this.groupByResourceItem1.Id = 16;
            this.groupByResourceItem1.Name = "groupByResourceItem1";
            // 
            // switchTimeScalesItem1
            // 
            this.switchTimeScalesItem1.Id = 17;
            this.switchTimeScalesItem1.Name = "switchTimeScalesItem1";
            // 
            // changeScaleWidthItem1
            // 
            this.changeScaleWidthItem1.Edit = this.repositoryItemSpinEdit1;
            this.changeScaleWidthItem1.Id = 18;
            this.changeScaleWidthItem1.Name = "changeScaleWidthItem1";
            this.changeScaleWidthItem1.UseCommandCaption = true;
            // 
            // repositoryItemSpinEdit1
            // 
            this.repositoryItemSpinEdit1.AutoHeight = false;
            this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemSpinEdit1.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.repositoryItemSpinEdit1.MaxValue = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.repositoryItemSpinEdit1.MinValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            // 
            // switchTimeScalesCaptionItem1
            // 
            this.switchTimeScalesCaptionItem1.Id = 19;
            this.switchTimeScalesCaptionItem1.Name = "switchTimeScalesCaptionItem1";
            // 
            // editAppointmentQueryItem1
            // 
            this.editAppointmentQueryItem1.Id = 29;
            this.editAppointmentQueryItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.editOccurrenceUICommandItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.editSeriesUICommandItem1)});
            this.editAppointmentQueryItem1.Name = "editAppointmentQueryItem1";
            this.editAppointmentQueryItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // editOccurrenceUICommandItem1
            // 
            this.editOccurrenceUICommandItem1.Id = 30;
            this.editOccurrenceUICommandItem1.Name = "editOccurrenceUICommandItem1";
            // 
            // editSeriesUICommandItem1
            // 
            this.editSeriesUICommandItem1.Id = 31;
            this.editSeriesUICommandItem1.Name = "editSeriesUICommandItem1";
            // 
            // deleteAppointmentsItem1
            // 
            this.deleteAppointmentsItem1.Id = 32;
            this.deleteAppointmentsItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.deleteOccurrenceItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.deleteSeriesItem1)});
            this.deleteAppointmentsItem1.Name = "deleteAppointmentsItem1";
            this.deleteAppointmentsItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // deleteOccurrenceItem1
            // 
            this.deleteOccurrenceItem1.Id = 33;
            this.deleteOccurrenceItem1.Name = "deleteOccurrenceItem1";
            // 
            // deleteSeriesItem1
            // 
            this.deleteSeriesItem1.Id = 34;
            this.deleteSeriesItem1.Name = "deleteSeriesItem1";
            // 
            // splitAppointmentItem1
            // 
            this.splitAppointmentItem1.Id = 7;
            this.splitAppointmentItem1.Name = "splitAppointmentItem1";
            // 
            // changeAppointmentStatusItem1
            // 
            this.changeAppointmentStatusItem1.Id = 35;
            this.changeAppointmentStatusItem1.Name = "changeAppointmentStatusItem1";
            // 
            // changeAppointmentLabelItem1
            // 
            this.changeAppointmentLabelItem1.Id = 36;
            this.changeAppointmentLabelItem1.Name = "changeAppointmentLabelItem1";
            // 
            // toggleRecurrenceItem1
            // 
            this.toggleRecurrenceItem1.Id = 37;
            this.toggleRecurrenceItem1.Name = "toggleRecurrenceItem1";
            // 
            // changeAppointmentReminderItem1
            // 
            this.changeAppointmentReminderItem1.Edit = this.repositoryItemDuration1;
            this.changeAppointmentReminderItem1.Id = 38;
            this.changeAppointmentReminderItem1.Name = "changeAppointmentReminderItem1";
            this.changeAppointmentReminderItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
            // 
            // repositoryItemDuration1
            // 
            this.repositoryItemDuration1.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryItemDuration1.AutoHeight = false;
            this.repositoryItemDuration1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDuration1.DisabledStateText = null;
            this.repositoryItemDuration1.Name = "repositoryItemDuration1";
            this.repositoryItemDuration1.ShowEmptyItem = true;
            this.repositoryItemDuration1.ValidateOnEnterKey = true;
            // 
            // switchToGanttViewItem1
            // 
            this.switchToGanttViewItem1.Id = 42;
            this.switchToGanttViewItem1.Name = "switchToGanttViewItem1";
            // 
            // barEditItem1
            // 
            this.barEditItem1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItem1.Caption = "barEditItem1";
            this.barEditItem1.Edit = this.repositoryItemCheckedComboBoxEdit1;
            this.barEditItem1.EditWidth = 20;
            this.barEditItem1.Id = 43;
            this.barEditItem1.ImageOptions.ImageIndex = 12;
            this.barEditItem1.Name = "barEditItem1";
            this.barEditItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryItemCheckedComboBoxEdit1
            // 
            this.repositoryItemCheckedComboBoxEdit1.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.repositoryItemCheckedComboBoxEdit1.Name = "repositoryItemCheckedComboBoxEdit1";
            this.repositoryItemCheckedComboBoxEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemCheckedComboBoxEdit1.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.repositoryItemCheckedComboBoxEdit1_QueryPopUp);
            // 
            // repositoryItemCheckedComboBoxEdit2
            // 
            this.repositoryItemCheckedComboBoxEdit2.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit2.Name = "repositoryItemCheckedComboBoxEdit2";
            this.repositoryItemCheckedComboBoxEdit2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemCheckedComboBoxEdit3
            // 
            this.repositoryItemCheckedComboBoxEdit3.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit3.Name = "repositoryItemCheckedComboBoxEdit3";
            this.repositoryItemCheckedComboBoxEdit3.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemCheckedComboBoxEdit4
            // 
            this.repositoryItemCheckedComboBoxEdit4.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit4.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit4.Name = "repositoryItemCheckedComboBoxEdit4";
            this.repositoryItemCheckedComboBoxEdit4.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // dateNavigator1
            // 
            this.dateNavigator1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.dateNavigator1.Appearance.Options.UseBackColor = true;
            this.dateNavigator1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.dateNavigator1.CalendarAppearance.CalendarHeader.BackColor = System.Drawing.Color.Transparent;
            this.dateNavigator1.CalendarAppearance.CalendarHeader.Options.UseBackColor = true;
            this.dateNavigator1.CalendarAppearance.DayCell.BackColor = System.Drawing.Color.Transparent;
            this.dateNavigator1.CalendarAppearance.DayCell.Options.UseBackColor = true;
            this.dateNavigator1.CalendarAppearance.WeekDay.BackColor = System.Drawing.Color.Transparent;
            this.dateNavigator1.CalendarAppearance.WeekDay.Options.UseBackColor = true;
            this.dateNavigator1.CalendarAppearance.WeekNumber.BackColor = System.Drawing.Color.Transparent;
            this.dateNavigator1.CalendarAppearance.WeekNumber.Options.UseBackColor = true;
            this.dateNavigator1.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateNavigator1.CellPadding = new System.Windows.Forms.Padding(2);
            this.dateNavigator1.Cursor = System.Windows.Forms.Cursors.Default;
            this.dateNavigator1.DateTime = new System.DateTime(1977, 8, 28, 0, 0, 0, 0);
            this.dateNavigator1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dateNavigator1.EditValue = new System.DateTime(1977, 8, 28, 0, 0, 0, 0);
            this.dateNavigator1.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dateNavigator1.Location = new System.Drawing.Point(700, 30);
            this.dateNavigator1.Name = "dateNavigator1";
            this.dateNavigator1.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.dateNavigator1.SchedulerControl = this.Scheduler;
            this.dateNavigator1.Size = new System.Drawing.Size(224, 625);
            this.dateNavigator1.TabIndex = 1;
            // 
            // simpleButton1
            // 
            this.simpleButton1.AutoWidthInLayoutControl = true;
            this.simpleButton1.Dock = System.Windows.Forms.DockStyle.Left;
            this.simpleButton1.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.simpleButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.ImageOptions.Image")));
            this.simpleButton1.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.simpleButton1.Location = new System.Drawing.Point(10, 5);
            this.simpleButton1.Margin = new System.Windows.Forms.Padding(5);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Padding = new System.Windows.Forms.Padding(5);
            this.simpleButton1.Size = new System.Drawing.Size(20, 16);
            this.simpleButton1.TabIndex = 4;
            // 
            // checkButton5
            // 
            this.checkButton5.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkButton5.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("checkButton5.ImageOptions.Image")));
            this.checkButton5.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.checkButton5.Location = new System.Drawing.Point(879, 5);
            this.checkButton5.Margin = new System.Windows.Forms.Padding(5);
            this.checkButton5.Name = "checkButton5";
            this.checkButton5.Size = new System.Drawing.Size(35, 16);
            this.checkButton5.TabIndex = 10;
            // 
            // checkButton3
            // 
            this.checkButton3.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkButton3.GroupIndex = 0;
            this.checkButton3.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.checkButton3.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("checkButton3.ImageOptions.Image")));
            this.checkButton3.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.checkButton3.Location = new System.Drawing.Point(844, 5);
            this.checkButton3.Margin = new System.Windows.Forms.Padding(5);
            this.checkButton3.Name = "checkButton3";
            this.checkButton3.Size = new System.Drawing.Size(35, 16);
            this.checkButton3.TabIndex = 8;
            this.checkButton3.TabStop = false;
            // 
            // simpleButton2
            // 
            this.simpleButton2.AutoWidthInLayoutControl = true;
            this.simpleButton2.Dock = System.Windows.Forms.DockStyle.Left;
            this.simpleButton2.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.simpleButton2.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton2.ImageOptions.Image")));
            this.simpleButton2.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.simpleButton2.Location = new System.Drawing.Point(30, 5);
            this.simpleButton2.Margin = new System.Windows.Forms.Padding(5);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(20, 16);
            this.simpleButton2.TabIndex = 5;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Options.UseTextOptions = true;
            this.labelControl1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelControl1.Location = new System.Drawing.Point(50, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.labelControl1.Size = new System.Drawing.Size(80, 16);
            this.labelControl1.TabIndex = 6;
            this.labelControl1.Text = "labelControl1";
            // 
            // checkButton2
            // 
            this.checkButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkButton2.GroupIndex = 0;
            this.checkButton2.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.checkButton2.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("checkButton2.ImageOptions.Image")));
            this.checkButton2.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.checkButton2.Location = new System.Drawing.Point(809, 5);
            this.checkButton2.Margin = new System.Windows.Forms.Padding(5);
            this.checkButton2.Name = "checkButton2";
            this.checkButton2.Size = new System.Drawing.Size(35, 16);
            this.checkButton2.TabIndex = 7;
            this.checkButton2.TabStop = false;
            // 
            // checkButton1
            // 
            this.checkButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkButton1.GroupIndex = 0;
            this.checkButton1.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.checkButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("checkButton1.ImageOptions.Image")));
            this.checkButton1.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.checkButton1.Location = new System.Drawing.Point(774, 5);
            this.checkButton1.Margin = new System.Windows.Forms.Padding(5);
            this.checkButton1.Name = "checkButton1";
            this.checkButton1.Size = new System.Drawing.Size(35, 16);
            this.checkButton1.TabIndex = 6;
            this.checkButton1.TabStop = false;
            // 
            // checkButton4
            // 
            this.checkButton4.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkButton4.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("checkButton4.ImageOptions.Image")));
            this.checkButton4.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.checkButton4.Location = new System.Drawing.Point(739, 5);
            this.checkButton4.Margin = new System.Windows.Forms.Padding(5);
            this.checkButton4.Name = "checkButton4";
            this.checkButton4.Size = new System.Drawing.Size(35, 16);
            this.checkButton4.TabIndex = 9;
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.AutoSize = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.checkButton4);
            this.panelControl1.Controls.Add(this.checkButton1);
            this.panelControl1.Controls.Add(this.checkButton2);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.simpleButton2);
            this.panelControl1.Controls.Add(this.checkButton3);
            this.panelControl1.Controls.Add(this.checkButton5);
            this.panelControl1.Controls.Add(this.simpleButton1);
            this.panelControl1.Location = new System.Drawing.Point(-4, 70);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(5);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.panelControl1.Size = new System.Drawing.Size(924, 26);
            this.panelControl1.TabIndex = 9;
            this.panelControl1.Visible = false;
            // 
            // schedulerBarController1
            // 
            this.schedulerBarController1.BarItems.Add(this.openScheduleItem1);
            this.schedulerBarController1.BarItems.Add(this.saveScheduleItem1);
            this.schedulerBarController1.BarItems.Add(this.printPreviewItem1);
            this.schedulerBarController1.BarItems.Add(this.printItem1);
            this.schedulerBarController1.BarItems.Add(this.printPageSetupItem1);
            this.schedulerBarController1.BarItems.Add(this.newAppointmentItem1);
            this.schedulerBarController1.BarItems.Add(this.newRecurringAppointmentItem1);
            this.schedulerBarController1.BarItems.Add(this.navigateViewBackwardItem1);
            this.schedulerBarController1.BarItems.Add(this.navigateViewForwardItem1);
            this.schedulerBarController1.BarItems.Add(this.viewZoomInItem1);
            this.schedulerBarController1.BarItems.Add(this.viewZoomOutItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToDayViewItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToWorkWeekViewItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToWeekViewItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToMonthViewItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToTimelineViewItem1);
            this.schedulerBarController1.BarItems.Add(this.groupByNoneItem1);
            this.schedulerBarController1.BarItems.Add(this.groupByDateItem1);
            this.schedulerBarController1.BarItems.Add(this.groupByResourceItem1);
            this.schedulerBarController1.BarItems.Add(this.switchTimeScalesItem1);
            this.schedulerBarController1.BarItems.Add(this.changeScaleWidthItem1);
            this.schedulerBarController1.BarItems.Add(this.switchTimeScalesCaptionItem1);
            this.schedulerBarController1.BarItems.Add(this.switchShowWorkTimeOnlyItem1);
            this.schedulerBarController1.BarItems.Add(this.editAppointmentQueryItem1);
            this.schedulerBarController1.BarItems.Add(this.editOccurrenceUICommandItem1);
            this.schedulerBarController1.BarItems.Add(this.editSeriesUICommandItem1);
            this.schedulerBarController1.BarItems.Add(this.deleteAppointmentsItem1);
            this.schedulerBarController1.BarItems.Add(this.deleteOccurrenceItem1);
            this.schedulerBarController1.BarItems.Add(this.deleteSeriesItem1);
            this.schedulerBarController1.BarItems.Add(this.splitAppointmentItem1);
            this.schedulerBarController1.BarItems.Add(this.changeAppointmentStatusItem1);
            this.schedulerBarController1.BarItems.Add(this.changeAppointmentLabelItem1);
            this.schedulerBarController1.BarItems.Add(this.toggleRecurrenceItem1);
            this.schedulerBarController1.BarItems.Add(this.changeAppointmentReminderItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToFullWeekViewItem1);
            this.schedulerBarController1.BarItems.Add(this.switchToGanttViewItem1);
            this.schedulerBarController1.Control = this.Scheduler;
            // 
            // arrangeBar1
            // 
            this.arrangeBar1.BarName = "";
            this.arrangeBar1.Control = this.Scheduler;
            this.arrangeBar1.DockCol = 0;
            this.arrangeBar1.DockRow = 2;
            this.arrangeBar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.arrangeBar1.Text = "";
            // 
            // panelControl2
            // 
            this.panelControl2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl2.Appearance.Options.UseBackColor = true;
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.Scheduler);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(0, 30);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panelControl2.Size = new System.Drawing.Size(700, 625);
            this.panelControl2.TabIndex = 14;
            // 
            // AXSchedulerControl
            // 
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.dateNavigator1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.DoubleBuffered = true;
            this.Name = "AXSchedulerControl";
            this.Size = new System.Drawing.Size(924, 675);
            ((System.ComponentModel.ISupportInitialize)(this.Scheduler)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Storage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDuration1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateNavigator1.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateNavigator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerBarController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Mirrors the scheduler selection into the calendar control: the first selected
        /// appointment's Data becomes the focused object, and all selected Data become
        /// SelectedObjects. Appointments whose row is not an AXActivity add a null entry to that
        /// list.
        /// </summary>
        private void Scheduler_SelectionChanged(object sender, EventArgs e)
        {
            if (CalendarControl != null)
            {
                if (Scheduler.SelectedAppointments.Count > 0)
                {
                    CalendarControl.FocusedObject = (Scheduler.SelectedAppointments[0].GetRow(Storage) as AXActivity)?.Data;
                }
                else
                {
                    CalendarControl.FocusedObject = null;
                }
                List<object> sels = new List<object>();
                foreach (DevExpress.XtraScheduler.Appointment ap in Scheduler.SelectedAppointments)
                {
                    sels.Add((ap.GetRow(Storage) as AXActivity)?.Data);
                }
                CalendarControl.SelectedObjects = sels;
            }

        }

        /// <summary>
        /// Moves back by one visible span: the visible start minus the visible duration. In a week
        /// view this goes to the start of the previous week.
        /// </summary>
        private void windowsUIButtonPanel1_ButtonClick(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            this.Scheduler.GoToDate(Scheduler.ActiveView.ViewInfo.VisibleIntervals.Start - Scheduler.ActiveView.ViewInfo.VisibleIntervals.Duration);
        }
        /// <summary>
        /// A null search info does nothing. Blank text removes the "fullTextSearch" filter, and
        /// other text sets a FullTextContains prefix match; for example, abc becomes the quoted
        /// pattern "abc*". The next appointment is then selected.
        /// </summary>
        public void ApplyFindFilter(SearchInfoBase searchInfo)
        {
            if (searchInfo == null) return;

            var dataControl = CalendarControl;
            if (dataControl != null)
            {
                if (string.IsNullOrWhiteSpace(searchInfo.SearchText))
                {
                    dataControl.DataSource.Filters.SystemFilters.RemoveFilter("fullTextSearch");
                }
                else
                {
                    var criteria = CriteriaOperator.TryParse("FullTextContains(GUID.KlicovaSlova, ?)", string.Format("\"{0}*\"", searchInfo.SearchText));
                    dataControl.DataSource.Filters.SystemFilters.SetFilter(criteria, "fullTextSearch");
                }
                this.Scheduler.SelectNextAppointment();
            }
        }
        /// <summary>
        /// Each call returns a new CalendarSearchProvider.
        /// </summary>
        public SearchControlProviderBase CreateSearchProvider()
        {
            return new CalendarSearchProvider();
        }
        private ISearchControl SearchControl;
        /// <summary>
        /// True once SetSearchControl has been given a non-null control.
        /// </summary>
        public bool IsAttachedToSearchControl
        {
            get { return SearchControl != null; }
        }

        public void SetSearchControl(ISearchControl searchControl)
        {
            this.SearchControl = searchControl;
        }

        private void switchToWeekViewItem1_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Flips CalendarVisible on the calendar control. The resulting ObjectChanged event calls
        /// UpdateControl, which applies the new visibility to the date navigator.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CalendarControl.CalendarVisible = !CalendarControl.CalendarVisible;
        }

        private void repositoryItemCheckedComboBoxEdit1_QueryPopUp(object sender, CancelEventArgs e)
        {
            var ds = repositoryItemCheckedComboBoxEdit1.DataSource;
        }

        #endregion
    }
}
