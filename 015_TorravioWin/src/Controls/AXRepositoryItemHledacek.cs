/*
 * Drives a search-as-you-type lookup editor that shows its results in a grid inside a popup
 * container. Typing, after a 600 ms pause, or pressing the combo button calls Nacti, which asks
 * the lazily created HledacekPopUpControl to filter under a search id. When the container raises
 * SizeUpdated for the latest id, AktivujPopup opens and positions the popup on the UI thread. A
 * row picked by click or Enter goes to the lookup provider through SetLookedUpValue, and the
 * provider's ValueLookedUp event writes Value back into the editor and lookup control. The editor
 * is always reached through EditorProvider.ActiveEditor, so most members do nothing while no
 * editor is active.
 */
using DevExpress.Accessibility;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraLayout;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// The attribute names Register as the registration method, and the static constructor also
    /// calls it.
    /// </summary>
    [UserRepositoryItem("Register")]
    public class AXRepositoryItemHledacek : RepositoryItemPopupContainerEdit
    {
        #region . Members .

        /// <summary>
        /// Created on first access of PopupContainer, which wires its grid, null-button and
        /// SizeUpdated handlers. The PopupContainer setter and Dispose unwire them again.
        /// </summary>
        private HledacekPopUpControl _PopupContainer;

        /// <summary>
        /// Host that supplies the editor currently in use, for example an AXGridView.
        /// </summary>
        private IAXActiveEditorProvider _EditorProvider;
        /// <summary>
        /// Number of top-level items this class inserted at the head of the context menu last time,
        /// so the next BeforeShowMenu can strip them before inserting fresh ones.
        /// </summary>
        int numberOfLastAddedMenuItems;

        /// <summary>
        /// One formatter shared by EditFormat and DisplayFormat, with the lookup Mask as its format
        /// string.
        /// </summary>
        AXBindableObjectFormatter Formatter = new AXBindableObjectFormatter();

        /// <summary>
        /// Backing field for LookupInfoProvider; set it through the property so the ValueLookedUp
        /// subscription follows the instance.
        /// </summary>
        private IAXLookupInfoProvider _LookupInfoProvider;
        /// <summary>
        /// True only for the duration of ButtonClicked, so Nacti clears the context image even
        /// though a button search passes a null filter.
        /// </summary>
        bool wasbuttonclicked;
        /// <summary>
        /// When true, the next queued AktivujPopup callback skips showing the popup; it is reset
        /// after every call.
        /// </summary>
        internal bool stopShowingNextSearchResult;
        /// <summary>
        /// Set while Enter selects a grid row, so the EditValueChanged caused by that selection
        /// does not start a new search; cleared at the end of both paths.
        /// </summary>
        internal bool suspendApplyFilter;

        /// <summary>
        /// Fixed id shared by every button-started search, so results of a repeated button search
        /// are still accepted.
        /// </summary>
        System.Guid buttonsearchid = System.Guid.NewGuid();

        /// <summary>
        /// Id of the most recent search. SizeUpdated for any other non-null id is ignored. For
        /// example, typing "ab" gets id A, then "abc" gets id B; late results for A no longer open
        /// the popup.
        /// </summary>
        private Guid? lastEditorWhoAskedForSearching = null;

        #endregion
        static AXRepositoryItemHledacek()
        {
            Register();
        }
        /// <summary>
        /// Closes every lookup form of the provider, unwires and disposes the popup container, and
        /// clears the provider references. Assigning the properties to null runs their setters, so
        /// the ValueLookedUp subscription is removed as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (LookupInfoProvider != null)
                {
                    // HardClose is used on each form held in the provider's LookUps.
                    foreach (AXForm form in LookupInfoProvider.LookUps.Values)
                    {
                        form.HardClose();
                    }

                    if (_PopupContainer != null)
                    {
                        {
                            _PopupContainer.SizeUpdated -= _PopupContainer_SizeUpdated;
                            {
                                if (_PopupContainer.Grid != null)
                                {
                                    _PopupContainer.Grid.RowClick -= gridView1_RowClick;
                                    _PopupContainer.Grid.KeyDown -= gridView1_KeyDown;
                                    _PopupContainer.Grid.CustomDrawCell -= Grid_CustomDrawCell;
                                }

                                if(_PopupContainer.NullButton != null)
                                {
                                    _PopupContainer.NullButton.ItemClick -= NullButton_ItemClick;
                                }
                                _PopupContainer.Dispose();
                                _PopupContainer = null;
                            }
                        }
                        PopupContainer = null;
                    }
                    LookupInfoProvider = null;
                }

                EditorProvider = null;
                PopupControl = null;
                this.lastEditorWhoAskedForSearching = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Set to true whenever Columns receives a different array reference.
        /// </summary>
        public bool nacti = true;

        public AXRepositoryItemHledacek()
        {
            Init();
        }

        /// <summary>
        /// Wires the editor events and sets up the buttons and popup behaviour; the constructor
        /// calls it once.
        /// </summary>
        public void Init()
        {
            this.EditValueChanged += RepositoryItemHledacek_EditValueChanged;
            this.TextEditStyle = TextEditStyles.Standard;
            this.MouseDown += RepositoryItemHledacek_MouseDown;
            this.ButtonClick += RepositoryItemHledacek_ButtonClick;
            this.Enter += AXRepositoryItemHledacek_Enter;
            this.Leave += AXRepositoryItemHledacek_Leave;
            ShowPopupCloseButton = false;
            PopupSizeable = false;

            // Index 1 being this Delete button means one button already sits at index 0, and that
            // one is hidden below. The Combo button appended after it is the visible drop-down.
            // The Delete button starts hidden and is shown by updateclearbutton.
            this.Buttons.Add(new EditorButton(ButtonPredefines.Delete) { IsDefaultButton = false });
            this.Buttons[1].Visible = false;
            this.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
            this.Buttons[0].Visible = false;
            this.ActionButtonIndex = 0;

            // Buffered firing with a 600 ms delay makes EditValueChanged run once after typing
            // pauses, not on each keystroke, so each pause starts a single search.
            EditValueChangedDelay = 600;
            EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;

            BeforeShowMenu += AXRepositoryItemHledacek_BeforeShowMenu;
            var x = this.AllowInputOnOpenPopup;
            Popup += AXRepositoryItemHledacek_Popup;
            PopupBorderStyle = PopupBorderStyles.Default;
            this.ValidateOnEnterKey = true;
            MouseMove += AXRepositoryItemHledacek_MouseMove;
            // The popup survives focus loss and outside clicks; it closes only through the
            // ClosePopup calls made here or by the editor.
            CloseOnLostFocus = false;
            CloseOnOuterMouseClick = false;
            // Keeps focus in the text box, so typing keeps refining the filter while results are
            // shown.
            this.FocusPopupControl = false;
            this.BeforePopup += AXRepositoryItemHledacek_BeforePopup;
        }

        /// <summary>
        /// Takes the content size from the container and, when the active editor has a popup form,
        /// places that form against the editor's screen bounds within the monitor working area.
        /// Example: editor top 680, bottom 700, working-area bottom 1040, content height 400.
        /// 700+400 exceeds 1040, and 680 is more than the 340 px below, so the popup opens upward
        /// at y=280 with height min(400,680)=400.
        /// </summary>
        private void updatesize()
        {
            AXHledacekEdit? editor = EditorProvider?.ActiveEditor as AXHledacekEdit;

            PopupContainer.BeginUpdate();
            Size size = PopupContainer.UpdateSize(editor);
            PopupContainer.MinimumSize = size;

            if (editor != null)
            {
                Form? popupEditForm = editor.GetPopupEditForm();
                if (popupEditForm != null)
                {
                    editor.Properties.UsePopupControlMinSize = true;

                    // this will set the popup location and resize it to fit the 
                    // popup content up to the minimum size if there's enough space

                    if (editor != null)
                    {

                        Form popupControl = popupEditForm;
                        Rectangle editBounds = editor.RectangleToScreen(editor.DisplayRectangle);
                        Rectangle rect = Screen.GetWorkingArea(editBounds);
                        // Full size fits below the editor.
                        if (editBounds.Bottom + size.Height <= rect.Bottom)
                        {
                            // the popup has space to render in full size
                            popupControl.Location = new Point(editBounds.Left, editBounds.Bottom);
                            popupControl.Size = size;
                        }
                        else if (editBounds.Top > rect.Bottom - editBounds.Bottom)
                        {
                            // open upwards, adjusting the height
                            int freeSpaceHeight = Convert.ToInt16(Math.Min(size.Height, editBounds.Top));
                            popupControl.Location = new Point(editBounds.Left, editBounds.Top - freeSpaceHeight);
                            popupControl.Size = new Size(size.Width, freeSpaceHeight);
                        }
                        else
                        {
                            // open downwards, adjusting the height
                            popupControl.Location = new Point(editBounds.Left, editBounds.Bottom);
                            // Only this branch shrinks size. The shrunk value then feeds the final
                            // MinimumSize, so the container does not push the form back to full
                            // height.
                            size = new Size(size.Width, Convert.ToInt16(Math.Min(size.Height, rect.Bottom - editBounds.Bottom)));
                            popupControl.Size = size;
                        }
                    }
                }
            }
            // A second assignment after positioning, so the minimum size follows a height reduced
            // in the downward branch.
            PopupContainer.MinimumSize = size;
            PopupContainer.EndUpdate();
        }

        /// <summary>
        /// Before opening, rebuilds the create menu for the active editor, or the container's owner
        /// editor if none is active, and then resizes the popup to its contents.
        /// </summary>
        private void AXRepositoryItemHledacek_BeforePopup(object? sender, EventArgs e)
        {
            HledacekPopUpControl popupContainer = PopupContainer;
            AXHledacekEdit? textEdit = EditorProvider?.ActiveEditor as AXHledacekEdit ?? popupContainer.OwnerEdit as AXHledacekEdit;

            popupContainer.RefreshCreateMenu(textEdit);

            updatesize();
        }

        private void AXRepositoryItemHledacek_Leave(object? sender, EventArgs e)
        {
            // The clear button is shown only while the editor has focus.
            updateclearbutton(false);
        }

        private void AXRepositoryItemHledacek_Enter(object? sender, EventArgs e)
        {
            updateclearbutton(true);
            // Only inside an AXGridView. The check is queued with BeginInvoke so it runs after the
            // cell editor is active. It opens the search automatically when the column is "Serie",
            // the form's focused object is "Zapujcka", and the row object is "RadekZapujcky" with
            // Produkt set and CarovyKod empty.
            var gridview = EditorProvider as AXGridView;
            if (gridview != null)
            {
                gridview.GridControl.BeginInvoke(
                    new MethodInvoker(() =>
                    {
                        if (LookupInfoProvider?.FieldName == "Serie")
                        {
                            AXColumnBase? axColumnbase = LookupInfoProvider as AXColumnBase;
                            if (axColumnbase != null)
                            {
                                var fdp = axColumnbase.Form as IAXFocusedDataProvider;
                                if (fdp != null)
                                {
                                    if (fdp.FocusedDataObject?.DataType?.Name == "Zapujcka")
                                    {

                                        if (axColumnbase.View.FocusedDataObject?.DataType?.Name == "RadekZapujcky" && axColumnbase.View.FocusedDataObject.GetValue("Produkt") != null && axColumnbase.View.FocusedDataObject.GetValue("CarovyKod") == null)
                                        {
                                            ButtonClicked();
                                        }
                                    }
                                }
                            }
                        }                        
                    }));
            }
        }

        private void AXRepositoryItemHledacek_MouseMove(object? sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Returns whether a point lies inside the text area of a newly created view info; false
        /// when the view info is not a PopupContainerEditViewInfo.
        /// </summary>
        internal bool JenNadTextem(Point location)
        {
            PopupContainerEditViewInfo? viw = this.CreateViewInfo() as PopupContainerEditViewInfo;
            if (viw != null)
            {
                return viw.GetTextBounds().Contains(location);
            }
            return false;
        }



        /// <summary>
        /// For an IAXDataDescription value, returns the property named by the lookup Mask, or its
        /// ToString when the mask is blank; any other value yields null.
        /// </summary>
        public object? GetMaskValue()
        {
            if (EditingValue is IAXDataDescription description)
            {
                if (!string.IsNullOrWhiteSpace(LookupInfo.Mask))
                {

                    return description.GetValue(LookupInfo.Mask);
                }
                else
                {
                    return description.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// True only when a provider exists and reports a detail; SetFormatters then underlines the
        /// text.
        /// </summary>
        public bool CanHyperlink { get => LookupInfoProvider?.HasDetail ?? false; }

        /// <summary>
        /// Reapplied whenever the lookup provider changes. Without lookup info the formats stay as
        /// they were, and underlining is only ever added here, not removed.
        /// </summary>
        private void SetFormatters()
        {
            AXLookupInfoBase? lookupInfo = this.LookupInfo;
            if (lookupInfo != null)
            {
                this.EditFormat.Format = Formatter;
                this.EditFormat.FormatType = FormatType.Custom;
                this.EditFormat.FormatString = lookupInfo.Mask;

                this.DisplayFormat.Format = Formatter;
                this.DisplayFormat.FormatType = FormatType.Custom;
                this.DisplayFormat.FormatString = lookupInfo.Mask;

            }
            if (this.CanHyperlink)
            {
                this.Appearance.FontStyleDelta = FontStyle.Underline;
            }
        }

        /// <summary>
        /// Items from the previous call were inserted at index 0, so removing index 0 that many
        /// times strips exactly them. Example: 3 items added last time means three removals, then
        /// the provider's current menu is inserted on top.
        /// </summary>
        private void AXRepositoryItemHledacek_BeforeShowMenu(object? sender, BeforeShowMenuEventArgs e)
        {
            if (LookupInfoProvider != null)
            {
                AXMenu? menu = LookupInfoProvider.GetContextMenu();
                if (numberOfLastAddedMenuItems > 0)
                {
                    for (int i = 0; i < numberOfLastAddedMenuItems; i++)
                    {
                        e.Menu.Items.RemoveAt(0); //vzdycky vymazu prvni
                    }

                }
                if (menu != null)
                {
                    // With first=true, CombineMenus adds the root's children directly rather than
                    // wrapping them in a submenu, so this count equals the number of inserted
                    // top-level entries.
                    numberOfLastAddedMenuItems = menu.Items.Count;
                    CombineMenus(e.Menu, menu, true, true);
                }
            }
        }

        /// <summary>
        /// Recursively converts an AXMenu tree into DevExpress menu items. first=true flattens the
        /// root into dxMenu; deeper AXMenus become submenus with caption, enabled state and SVG
        /// image. Because top=true inserts each item at index 0, siblings end up reversed: A, B, C
        /// appear as C, B, A.
        /// </summary>
        public static void CombineMenus(DXSubMenuItem dxMenu, AXMenuItem axMenuItem, bool top = false, bool first = false)
        {
            if (axMenuItem is AXMenu axm)
            {
                AXMenu amx = axm;
                DXSubMenuItem subMenu = dxMenu;
                if (!first)
                {
                    subMenu = new DXSubMenuItem(axMenuItem.GetCaption())
                    {
                        Enabled = axMenuItem.Enabled,
                        ImageOptions = { ImageUri = axMenuItem.ImageName.ToSvgUri() }
                    };
                    if (top)
                    {
                        dxMenu.Items.Insert(0, subMenu);
                    }
                    else
                    {
                        dxMenu.Items.Add(subMenu);
                    }
                }

                foreach (AXMenuItem item in amx.Items)
                {
                    if (first)
                    {
                        CombineMenus(subMenu, item, true);
                    }
                    else
                    {
                        CombineMenus(subMenu, item, top);
                    }

                }
            }
            else
            {
                // Leaf items carry the click handler and a shortcut converted from the ShortCut
                // value.
                DXMenuItem dxMenuItem = new DXMenuItem(axMenuItem.GetCaption(), axMenuItem.ClickedHander)
                {
                    Shortcut = axMenuItem.ShortCut.ToEnum<Shortcut>(),
                    Enabled = axMenuItem.Enabled,
                    ImageOptions = { ImageUri = axMenuItem.ImageName.ToSvgUri() }
                };
                if (top)
                {
                    dxMenu.Items.Insert(0, dxMenuItem);
                }
                else
                {
                    dxMenu.Items.Add(dxMenuItem);
                }
            }
        }

        /// <summary>
        /// Searches the menu tree depth-first and clicks the first leaf whose ShortCut converts to
        /// the pressed key. Returns false while the popup is searching or when nothing matches.
        /// </summary>
        public bool PressShortCut(AXMenuItem item, Keys key)
        {
            if (!this.PopupContainer.IsSearching)
            {
                if (item is AXMenu axm)
                {
                    foreach (AXMenuItem subitem in axm.Items)
                    {
                        if (this.PressShortCut(subitem, key))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (item != null)
                    {
                        if (item.ShortCut.ToEnum<Keys>() == key)
                        {
                            item.Click();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Assigning the same instance does nothing. Otherwise the handler moves from the old
        /// provider to the new one and the formatters are rebuilt from its lookup info.
        /// </summary>
        public IAXLookupInfoProvider LookupInfoProvider
        {
            get
            {
                return _LookupInfoProvider;
            }
            set
            {
                if (_LookupInfoProvider == value)
                {
                    return;
                }

                if (_LookupInfoProvider != null)
                {
                    _LookupInfoProvider.ValueLookedUp -= _LookupInfoProvider_ValueLookedUp;
                }
                _LookupInfoProvider = value;
                SetFormatters();
                if (_LookupInfoProvider != null)
                {
                    _LookupInfoProvider.ValueLookedUp += _LookupInfoProvider_ValueLookedUp;
                }
            }
        }

        /// <summary>
        /// Writes the looked-up value to the editor and lookup control, then refocuses the editor
        /// and selects its text for further typing.
        /// </summary>
        private void _LookupInfoProvider_ValueLookedUp(object? sender, FocusedObjectChangedEventArgs e)
        {
            Value = e.Data;

            this.ActiveEditor?.Focus();
            this.ActiveEditor?.SelectAll();
        }

        /// <summary>
        /// Fetched from the provider on every access via GetLookupInfo(true); null without a
        /// provider.
        /// </summary>
        internal AXLookupInfoBase? LookupInfo
        {
            get
            {
                if (LookupInfoProvider != null)
                {
                    return LookupInfoProvider.GetLookupInfo(true);
                }
                return null;
            }
        }



        /// <summary>
        /// Clears the value through Value and closes the popup, like NullButton_ItemClick.
        /// </summary>
        private void NullButton_Click(object? sender, EventArgs e)
        {
            Value = null;
            if (ActiveEditor is PopupContainerEdit pc)
            {
                pc.ClosePopup();
            }
        }

        /// <summary>
        /// The Glyph button is ignored. Delete clears the edit value, hides itself and closes the
        /// popup. Any other button, such as the combo, starts a button search.
        /// </summary>
        private void RepositoryItemHledacek_ButtonClick(object? sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Glyph)
            {
                return;
            }
            if (e.Button.Kind == ButtonPredefines.Delete)
            {
                EditingValue = null;
                updateclearbutton(false);
                if (ActiveEditor is PopupContainerEdit)
                {
                    ((PopupContainerEdit)ActiveEditor).ClosePopup();

                }
                return;
            }

            ButtonClicked();
        }

        /// <summary>
        /// Marks the search with the fixed button id so its SizeUpdated is accepted, and sets
        /// wasbuttonclicked only around Nacti so a null filter still clears the context image.
        /// combo=true marks a button-started search.
        /// </summary>
        private void ButtonClicked()
        {
            wasbuttonclicked = true;
            this.lastEditorWhoAskedForSearching = this.buttonsearchid;
            Nacti(null, buttonsearchid, true);
            wasbuttonclicked = false;
        }

        /// <summary>
        /// The XPO session of the provider form's data space; null without a provider.
        /// </summary>
        public Session? Session
        {
            get
            {
                if (LookupInfoProvider != null)
                {
                    return LookupInfoProvider.Form.DataSpace.Session;
                }
                return null;
            }
        }

        /// <summary>
        /// A null row returns false without touching the editor. Otherwise the editor is focused
        /// first and the row goes to the provider, whose ValueLookedUp event is what writes Value
        /// back here.
        /// </summary>
        private bool RowSelected(object? row)
        {
            if (row == null)
                return false;
            this.ActiveEditor?.Focus();

            this.LookupInfoProvider.SetLookedUpValue(row);

            return row != null;
        }

        /// <summary>
        /// Selects the container's OnlyOneValue; false when it is null.
        /// </summary>
        internal bool SelectedRowIfOnlyOne()
        {
            var row = this.PopupContainer.OnlyOneValue;

            return RowSelected(row);
        }

        /// <summary>
        /// An oid of 0 selects nothing and returns false; otherwise the row is identified by the
        /// provider's DataType plus the oid.
        /// </summary>
        internal bool SelectRow(int oid)
        {
            return (oid == 0 ? false : RowSelected(new UrceniDat(LookupInfoProvider.DataType, oid)));
        }

        /// <summary>
        /// Only the left button selects. A failure is logged as a warning, and the finally block
        /// closes the popup whether or not selection worked.
        /// </summary>
        private void gridView1_RowClick(object? sender, RowClickEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    var row = this.PopupContainer.SelectedValue;

                    RowSelected(row);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                }
                finally
                {
                    if (ActiveEditor is PopupContainerEdit)
                    {
                        ((PopupContainerEdit)ActiveEditor).ClosePopup();
                    }
                }
            }
        }
        /// <summary>
        /// On Enter with no results, the value is cleared and the popup closed. Otherwise the
        /// focused row is selected with suspendApplyFilter set, and errors are shown to the user
        /// rather than logged. Focus then moves on: to the next component in a LayoutKlasik parent,
        /// or in an AXGridView, when MoveNextToNextCell returns false, a synthetic Enter is sent
        /// and the cell editor is reopened.
        /// </summary>
        private void gridView1_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {

                try
                {
                    // A data source that is not an IList selects nothing, but the finally block
                    // still closes the popup.
                    if (PopupContainer.Grid.DataSource is IList)
                    {
                        if (((IList)PopupContainer.Grid.DataSource).Count == 0)
                        {
                            EditingValue = null;
                            if (ActiveEditor is PopupContainerEdit)
                            {
                                ((PopupContainerEdit)ActiveEditor).ClosePopup();

                            }
                            return;
                        }
                        this.suspendApplyFilter = true;
                        var row = this.PopupContainer.SelectedValue;

                        RowSelected(row);
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                finally
                {
                    if (ActiveEditor is PopupContainerEdit)
                    {
                        ((PopupContainerEdit)ActiveEditor).ClosePopup();

                    }
                }

                if (ActiveEditor?.Parent is LayoutKlasik)
                {
                    (((LayoutKlasik)ActiveEditor.Parent).FocusHelper).FocusNextComponent();
                }

                if (EditorProvider is AXGridView ax && ax.MoveNextToNextCell(ax.FocusedColumn) == false)
                {
                    // Raised only around the synthetic Enter, so handlers reading it can ignore
                    // that key press.
                    DoNotListenToEnterKey = true;
                    ActiveEditor?.SendKey(new KeyEventArgs(Keys.Enter));
                    if (EditorProvider is GridView gv)
                    {
                        gv.ShowEditor();
                    }
                    DoNotListenToEnterKey = false;
                }
                suspendApplyFilter = false;
            }
            // Tab, and Up on the first row, hand focus back to the text box.
            if (e.KeyCode == Keys.Tab)
            {
                this.ActiveEditor.Focus();
            }
            if (e.KeyCode == Keys.Up)
            {
                if (PopupContainer.Grid.FocusedRowHandle == 0)
                {
                    this.ActiveEditor.Focus();
                }
            }
        }

        public bool DoNotListenToEnterKey { get; set; }
        public IAXActiveEditorProvider EditorProvider
        {
            get
            {
                return _EditorProvider;
            }
            set
            {
                if (_EditorProvider == value)
                {
                    return;
                }
                _EditorProvider = value;

            }
        }

        /// <summary>
        /// Null whenever no EditorProvider is set.
        /// </summary>
        private BaseEdit? ActiveEditor
        {
            get
            {
                if (EditorProvider != null)
                {
                    return EditorProvider.ActiveEditor;
                }
                return null;
            }
        }

        /// <summary>
        /// The raw EditValue of the active editor; writes are dropped when no editor is active.
        /// </summary>
        private object? EditingValue
        {
            get
            {
                if (ActiveEditor != null)
                {
                    return ActiveEditor.EditValue;
                }
                return null;
            }
            set
            {
                if (ActiveEditor != null)
                {
                    ActiveEditor.EditValue = value;
                }
            }
        }

        /// <summary>
        /// Reads only from an AXHledacekEdit. Writes go to that editor and also to the provider
        /// when it is an IAXLookupControl, which is then validated.
        /// </summary>
        internal object? Value
        {
            get
            {
                if (ActiveEditor is AXHledacekEdit)
                {
                    return (ActiveEditor as AXHledacekEdit).Value;
                }
                return null;
            }
            set
            {
                if (ActiveEditor is AXHledacekEdit)
                {
                    (ActiveEditor as AXHledacekEdit).Value = value;
                }
                if (LookupInfoProvider is IAXLookupControl)
                {
                    ((IAXLookupControl)LookupInfoProvider).Value = value;
                    ((IAXLookupControl)LookupInfoProvider).Validate();
                }
            }
        }

        /// <summary>
        /// Runs only when the editor handle exists, queued with BeginInvoke onto its UI thread. The
        /// flag is cleared right after queueing, so a true set before the call never reaches the
        /// callback; only a set made between queueing and the callback suppresses it. The callback
        /// then resets the flag again.
        /// </summary>
        internal void AktivujPopup(bool nacti = true)
        {
            if ((ActiveEditor?.IsHandleCreated ?? false))
            {
                ActiveEditor.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (stopShowingNextSearchResult == false && EditorProvider.ActiveEditor is AXHledacekEdit)
                        {
                            AXHledacekEdit hledacekEdit = (AXHledacekEdit)EditorProvider.ActiveEditor;
                            if (!this.IsDisposed)
                            {
                                // Shows the popup only if the active editor still belongs to this
                                // repository item. donotclosepopup brackets showing and resizing
                                // so the editor keeps the popup open during that step.
                                if (hledacekEdit.PropertiesHledacek == this)
                                {
                                    hledacekEdit.donotclosepopup = true;
                                    hledacekEdit.Properties.PopupControl = PopupContainer;
                                    if (!hledacekEdit.IsPopupOpen)
                                    {
                                        hledacekEdit.ShowPopup();
                                    }
                                    updatesize();

                                    hledacekEdit.donotclosepopup = false;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SupervisorCore.LogException(e, LogSeverityEnum.Warning);
                    }
                    this.stopShowingNextSearchResult = false;
                }
                    )
                );
            }
            this.stopShowingNextSearchResult = false;
        }

        private void AXRepositoryItemHledacek_Popup(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each buffered change records the text as SearchedText and MaskText and takes a new
        /// search id, which makes older searches obsolete. It filters only when editor.Pressed is
        /// set and not suppressed. History lookups take the edit value immediately.
        /// </summary>
        private void RepositoryItemHledacek_EditValueChanged(object? sender, EventArgs e)
        {
            AXHledacekEdit? editor = sender as AXHledacekEdit;
            if (editor != null)
            {
                if (this.LookupInfoProvider != null)
                {
                    this.LookupInfoProvider.SearchedText = editor.Text;
                }
                Guid searchid = Guid.NewGuid();
                this.lastEditorWhoAskedForSearching = searchid;
                editor.MaskText = editor.Text;

                if (editor.Pressed && !suspendApplyFilter)
                {
                    this.ApplyFilter(editor.Text, searchid);
                    editor.Pressed = false;
                }
                if (this.LookupInfo is AXHistoryLookupInfo)
                {
                    this.Value = editor.EditValue;
                }
            }
            // Always cleared here, so the suppression set by the grid's Enter handling covers only
            // one change.
            suspendApplyFilter = false;
        }

        /// <summary>
        /// Text with at least one non-space character starts a typed search (combo=false). Blank or
        /// whitespace-only text, such as "  ", closes the popup instead.
        /// </summary>
        private void ApplyFilter(string? getDisplayText1, Guid searchid)
        {
            if (getDisplayText1?.Trim().Length >= 1)
            {
                Nacti(getDisplayText1, searchid, false);
            }
            else if (EditorProvider?.ActiveEditor is PopupBaseEdit popupEdit)
            {
                popupEdit.ClosePopup();
            }
        }

        /// <summary>
        /// The getter creates the container on first use, wires its events and makes it the
        /// PopupControl. The setter unwires and disposes the previous container, but does not wire
        /// the new value.
        /// </summary>
        internal HledacekPopUpControl PopupContainer
        {
            get
            {
                if (_PopupContainer == null)
                {
                    _PopupContainer = new HledacekPopUpControl();
                    _PopupContainer.Grid.RowClick += gridView1_RowClick;
                    _PopupContainer.Grid.KeyDown += gridView1_KeyDown;
                    _PopupContainer.Grid.CustomDrawCell += Grid_CustomDrawCell;
                    _PopupContainer.NullButton.ItemClick += NullButton_ItemClick;
                    _PopupContainer.SizeUpdated += _PopupContainer_SizeUpdated;
                    this.PopupControl = _PopupContainer;
                }
                return _PopupContainer;
            }
            set
            {
                if (_PopupContainer == value)
                {
                    return;
                }

                if (_PopupContainer != null)
                {
                    _PopupContainer.SizeUpdated -= _PopupContainer_SizeUpdated;
                    if (_PopupContainer.Grid != null)
                    {
                        _PopupContainer.Grid.RowClick -= gridView1_RowClick;
                        _PopupContainer.Grid.KeyDown -= gridView1_KeyDown;
                        _PopupContainer.Grid.CustomDrawCell -= Grid_CustomDrawCell;
                    }
                    if (_PopupContainer.NullButton != null)
                    {
                        _PopupContainer.NullButton.ItemClick -= NullButton_ItemClick;
                    }
                    _PopupContainer.Dispose();
                }
                _PopupContainer = value;
            }
        }

        /// <summary>
        /// A null id is always accepted. Any other id opens the popup only if it matches the latest
        /// search.
        /// </summary>
        private void _PopupContainer_SizeUpdated(Guid? searchid)
        {
            if (searchid == null || searchid == this.lastEditorWhoAskedForSearching)
            {
                AktivujPopup();
            }
        }

        /// <summary>
        /// Paints three kinds of cell: an int in the "DataInfo.Oid" column as the SVG icon of its
        /// data type, Image values scaled into the cell, and Color values as a swatch. Handled=true
        /// skips default painting. An oid with no known type falls back to the default text.
        /// </summary>
        private void Grid_CustomDrawCell(object? sender, RowCellCustomDrawEventArgs e)
        {
            if (e.CellValue is int && e.Column.FieldName == "DataInfo.Oid")
            {
                System.Type? type = SupervisorCore.GetDataType((int)e.CellValue);
                if (type != null)
                {
                    string? imageName = this.LookupInfo.GetImage(type);
                    SvgImage? image = Supervisor.GetSVGImage(imageName);
                    if (image != null)
                    {
                        e.Cache.DrawSvgImage(image, image.PlaceIntoRectangle(e.Bounds));
                    }
                    e.Handled = true;
                }
            }
            else if (e.CellValue is Image)
            {
                Image img = (Image)e.CellValue;
                if (img != null)
                {
                    e.Cache.DrawImage(img, img.PlaceIntoRectangle(e.Bounds));
                }
                e.Handled = true;
            }
            else if (e.CellValue is Color)
            {
                Image img = Supervisor.SmallImages.GetColorImage((Color)e.CellValue, 255);
                if (img != null)
                {
                    e.Cache.DrawImage(img, img.PlaceIntoRectangle(e.Bounds));
                }
                e.Handled = true;
            }
        }

        private void NullButton_ItemClick(object? sender, ItemClickEventArgs e)
        {
            Value = null;
            if (ActiveEditor is PopupContainerEdit pc)
            {
                pc.ClosePopup();
            }
        }
        /// <summary>
        /// Key under which Register adds the editor, also returned by EditorTypeName.
        /// </summary>
        public const string CustomEditName = "AXLookupEdit";

        public string[] _Columns;
        public bool KeyColumnAddedByProgram = false;

        /// <summary>
        /// The comparison is by reference, so editing the same array in place does not set nacti.
        /// </summary>
        public string[] Columns
        {
            get => _Columns;
            set
            {
                if (_Columns != value)
                {
                    _Columns = value;
                    nacti = true;
                }
            }
        }

        /// <summary>
        /// Gives each created AXHledacekEdit a back-reference to this item, which AktivujPopup
        /// checks before showing the popup.
        /// </summary>
        public override BaseEdit CreateEditor()
        {
            BaseEdit editor = base.CreateEditor();
            AXHledacekEdit? le = editor as AXHledacekEdit;
            if (le != null)
            {
                le._PropertiesHledacek = this;
            }
            return editor;
        }

        /// <summary>
        /// Acts only when the active editor is a PopupContainerEdit. A non-blank filter or a button
        /// search clears its context image; then the filter, provider, search id and combo flag go
        /// to the container.
        /// </summary>
        public void Nacti(string? filter, Guid searchid, bool combo)
        {
            if (EditorProvider != null && EditorProvider.ActiveEditor is PopupContainerEdit)
            {
                PopupContainerEdit textEditcombo = (PopupContainerEdit)EditorProvider.ActiveEditor;
                if (!string.IsNullOrWhiteSpace(filter) || wasbuttonclicked) //v případě, že se jede nejdřív aktivace pomocí filtru a pak nastaví jako hodnota, aby se znovu nerozgnánělo vyhledávání 
                {
                    textEditcombo.Properties.ContextImage = null;
                }

                PopupContainer.ApplyFilter(filter, this.LookupInfoProvider, searchid, combo, 200);
            }


        }

        /// <summary>
        /// Right-click shows the Menu popup at the pointer, creating a BarManager first if the
        /// editor has none.
        /// </summary>
        private void RepositoryItemHledacek_MouseDown(object? sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && ActiveEditor != null)
            {
                if (ActiveEditor.MenuManager == null)
                {
                    ActiveEditor.MenuManager = new BarManager();
                }
                ActiveEditor.MenuManager.ShowPopupMenu(Menu, ActiveEditor, e.Location);
            }
        }

        /// <summary>
        /// Each access builds a new, empty DXPopupMenu.
        /// </summary>
        private DXPopupMenu Menu { get => new DXPopupMenu(null); }

        public override string EditorTypeName
        {
            get { return CustomEditName; }
        }

        /// <summary>
        /// Maps CustomEditName to AXHledacekEdit, this repository item type, the popup-container
        /// view info, a button-edit painter and accessibility object.
        /// </summary>
        public static void Register()
        {
            //AXLookupEdit
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CustomEditName,
                typeof(AXHledacekEdit), typeof(AXRepositoryItemHledacek),
                typeof(PopupContainerEditViewInfo), new ButtonEditPainter(), true, null, typeof(ButtonEditAccessible)));
        }



        /// <summary>
        /// Uses the given editor's buttons when one is passed, else this item's, and prefers the
        /// provider's active editor over it. The Delete button shows only when focused, editable
        /// and holding a non-null value.
        /// </summary>
        internal void updateclearbutton(bool focused, AXHledacekEdit? edit = null)
        {
            EditorButtonCollection b = edit?.Properties.Buttons ?? this.Buttons;
            BaseEdit? e = EditorProvider?.ActiveEditor ?? edit;

            if (e != null)
            {
                b.Where(x => x.Kind == ButtonPredefines.Delete).FirstOrDefault().Visible = focused && !e.ReadOnly && e.EditValue != null;
            }
        }
    }
}
