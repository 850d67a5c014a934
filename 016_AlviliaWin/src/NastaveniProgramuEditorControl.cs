/*
 * Builds a two-pane editor for a settings object. The public serializable properties of the
 * assigned component that are themselves serializable objects become sections in a category tree
 * on the left. Their own plain serializable properties become labelled editors on the right,
 * grouped by section and category. Assigning Component rebuilds the tree and the group
 * definitions, but group controls and editors are created lazily, when a tree selection or a
 * search first needs them. Editor changes are only staged in a dictionary keyed by target object
 * and property, and TryApplyChanges converts every staged value before writing any back through
 * reflection. A debounced search box filters both the tree and the visible rows, matching
 * substrings after case and accents are removed from both sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// Hosts a search row above a split pane, with the category tree on the left and the scrollable
    /// settings groups on the right. Nothing is shown until Component is set.
    /// </summary>
    public sealed class NastaveniProgramuEditorControl : XtraUserControl
    {
        private readonly SplitContainerControl splitContainer;
        private readonly TableLayoutPanel rootLayout;
        private readonly TreeList categoryTree;
        private readonly XtraScrollableControl settingsScroll;
        private readonly PanelControl settingsPanel;
        private readonly PanelControl searchPanel;
        private readonly SearchControl searchControl;
        private readonly ToolTipController toolTipController;
        /// <summary>
        /// One entry per editor actually created, so only settings of groups already built are
        /// present. Used to locate an editor for error display and to clear error text after a
        /// successful apply.
        /// </summary>
        private readonly List<SettingBinding> allBindings = new List<SettingBinding>();
        /// <summary>
        /// Group views whose controls exist, always a subset of groupDefinitions; filled lazily by
        /// EnsureGroupsCreated.
        /// </summary>
        private readonly List<SettingGroupView> settingGroups = new List<SettingGroupView>();
        /// <summary>
        /// One definition per distinct section and category pair, built without any controls so
        /// that searching can decide which groups are worth creating.
        /// </summary>
        private readonly List<SettingGroupDefinition> groupDefinitions = new List<SettingGroupDefinition>();
        /// <summary>
        /// Raw editor values awaiting TryApplyChanges. The comparer makes identity target plus
        /// property, and ClearSettingGroups leaves this intact, so recreated editors pick staged
        /// values up again in CreateEditor.
        /// </summary>
        private readonly Dictionary<SettingInfo, object> stagedValues = new Dictionary<SettingInfo, object>(SettingInfoComparer.Instance);
        private readonly System.Windows.Forms.Timer searchTimer;
        private NastaveniProgramu component;
        /// <summary>
        /// Node last focused in the tree; shown again when the search text is cleared.
        /// </summary>
        private NavigationItem selectedNavigation;
        /// <summary>
        /// When non-null, restricts search results to this node's settings; null means search
        /// across every setting.
        /// </summary>
        private NavigationItem searchNavigationScope;
        /// <summary>
        /// True while the search box holds non-blank text; used by the tree click handler to decide
        /// whether a click should re-scope the search.
        /// </summary>
        private bool searchActive;
        /// <summary>
        /// Set during FilterCategoryTree so focus changes caused by hiding nodes do not re-run
        /// display or search logic.
        /// </summary>
        private bool filteringCategoryTree;

        /// <summary>
        /// The Win32 WM_SETREDRAW message: a word parameter of 0 suspends painting of a window and
        /// 1 resumes it.
        /// </summary>
        private const int WmSetRedraw = 0x000B;

        private static class NativeMethods
        {
            /// <summary>
            /// Used only to send WM_SETREDRAW to the settings scroll area around bulk visibility
            /// changes.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
            internal static extern IntPtr SendMessage(
                IntPtr windowHandle,
                int message,
                IntPtr wordParameter,
                IntPtr longParameter);
        }

        public NastaveniProgramuEditorControl()
        {
            // The left panel is fixed at 255 pixels, so resizing the control only grows or shrinks
            // the settings pane.
            splitContainer = new SplitContainerControl
            {
                Dock = DockStyle.Fill,
                SplitterPosition = 255,
                FixedPanel = SplitFixedPanel.Panel1
            };

            // Click is needed in addition to FocusedNodeChanged, which is wired later in
            // BuildNavigation once the tree has content.
            categoryTree = CreateCategoryTree();
            categoryTree.Click += CategoryTree_Click;
            splitContainer.Panel1.Controls.Add(categoryTree);

            // Docked to the top and auto-sized, so its height follows the visible groups and the
            // surrounding scrollable control supplies the scroll bars.
            settingsPanel = new PanelControl
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(22, 16, 22, 24)
            };

            searchControl = new SearchControl
            {
                Dock = DockStyle.Fill
            };
            searchControl.Properties.NullValuePrompt = "Hledat vlastnost nebo kategorii…";
            searchControl.EditValueChanged += SearchControl_EditValueChanged;

            toolTipController = new ToolTipController
            {
                InitialDelay = 450,
                AutoPopDelay = 12000,
                ReshowDelay = 100
            };

            // Debounce timer: every search keystroke restarts it, so filtering runs 250 ms after
            // typing stops.
            searchTimer = new System.Windows.Forms.Timer
            {
                Interval = 250
            };
            searchTimer.Tick += SearchTimer_Tick;

            searchPanel = new PanelControl
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyles.NoBorder,
                Padding = new Padding(10, 8, 10, 8)
            };
            searchPanel.Controls.Add(searchControl);

            settingsScroll = new XtraScrollableControl
            {
                Dock = DockStyle.Fill
            };
            settingsScroll.Controls.Add(settingsPanel);
            // Keeps the panel and group widths in step with the visible width of the scroll area.
            settingsScroll.Resize += SettingsScroll_Resize;
            splitContainer.Panel2.Controls.Add(settingsScroll);

            // Fixed 44-pixel row for the search box, with the split pane taking all remaining
            // height.
            rootLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Margin = Padding.Empty,
                Padding = Padding.Empty
            };
            rootLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            rootLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));
            rootLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            rootLayout.Controls.Add(searchPanel, 0, 0);
            rootLayout.Controls.Add(splitContainer, 0, 1);

            Controls.Add(rootLayout);
            MinimumSize = new Size(620, 360);
        }

        /// <summary>
        /// The timer and tooltip controller are not in the Controls collection, so they are
        /// released explicitly here. Stopping the timer first prevents a pending tick.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                searchTimer.Stop();
                searchTimer.Dispose();
                toolTipController.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Hidden from the designer because the value is a live settings object assigned at run
        /// time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NastaveniProgramu Component
        {
            get
            {
                return component;
            }
            set
            {
                // Reassigning the same instance keeps the current view and staged edits; any other
                // value, including null, triggers a full rebuild that discards them.
                if (ReferenceEquals(component, value))
                {
                    return;
                }

                component = value;
                BuildNavigation();
            }
        }

        /// <summary>
        /// Applies staged edits in two passes. Every value is converted first, so a bad entry
        /// aborts before any property is written. For example, staging "abc" for an int setting
        /// makes conversion throw, the offending editor is revealed and marked, and the target
        /// stays untouched. Only then are values written in dictionary order. If a setter throws,
        /// the writes already done remain and the rest are skipped. Returns false with a
        /// user-facing message on either failure.
        /// </summary>
        public bool TryApplyChanges(out string errorMessage)
        {
            var pendingChanges = new List<KeyValuePair<SettingInfo, object>>();

            foreach (var stagedValue in stagedValues)
            {
                try
                {
                    var converted = ConvertEditorValue(stagedValue.Value, stagedValue.Key.Property.PropertyType);
                    pendingChanges.Add(new KeyValuePair<SettingInfo, object>(stagedValue.Key, converted));
                }
                catch (Exception exception)
                {
                    var message = UnwrapException(exception).Message;
                    // A binding is present only if that setting's group has been created; without
                    // one, only the message is returned.
                    var binding = allBindings.FirstOrDefault(b => SettingInfoComparer.Instance.Equals(b.Setting, stagedValue.Key));
                    if (binding != null)
                    {
                        // Clears the search and hides everything except the failing row, so the
                        // error marker and focus land on a visible editor.
                        ShowSetting(binding.Setting);
                        binding.Editor.ErrorText = message;
                        binding.Editor.Focus();
                    }

                    errorMessage = "Nastavení „" + stagedValue.Key.DisplayName + "“ nemá platnou hodnotu." + Environment.NewLine + message;
                    return false;
                }
            }

            foreach (var change in pendingChanges)
            {
                try
                {
                    change.Key.Property.SetValue(change.Key.Target, change.Value);
                }
                catch (Exception exception)
                {
                    var message = UnwrapException(exception).Message;
                    errorMessage = "Nastavení „" + change.Key.DisplayName + "“ se nepodařilo změnit." + Environment.NewLine + message;
                    return false;
                }
            }

            // Reached only when every write succeeded; removes error markers left by earlier
            // failed attempts.
            foreach (var binding in allBindings)
            {
                binding.Editor.ErrorText = string.Empty;
            }

            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Single-column tree. Nodes are appended with a one-element value array, so column 0 holds
        /// the caption that AddCategory reads back through GetValue(0).
        /// </summary>
        private static TreeList CreateCategoryTree()
        {
            var tree = new TreeList
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Fill
            };

            var categoryColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn
            {
                Caption = "Kategorie",
                FieldName = "Caption",
                Visible = true,
                VisibleIndex = 0
            };
            tree.Columns.Add(categoryColumn);
            tree.OptionsBehavior.Editable = false;
            tree.OptionsBehavior.AllowExpandOnDblClick = true;
            tree.OptionsSelection.EnableAppearanceFocusedCell = false;
            tree.OptionsView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            tree.OptionsView.ShowColumns = false;
            tree.OptionsView.ShowHorzLines = false;
            tree.OptionsView.ShowIndicator = false;
            tree.OptionsView.ShowVertLines = false;
            tree.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.True;
            return tree;
        }

        /// <summary>
        /// Rebuilds everything from the current component. FocusedNodeChanged is detached while
        /// nodes are cleared and appended so half-built state never reaches ShowSettings. The
        /// finally block restores the handler even on the early return for a null component.
        /// </summary>
        private void BuildNavigation()
        {
            allBindings.Clear();
            settingGroups.Clear();
            groupDefinitions.Clear();
            stagedValues.Clear();
            selectedNavigation = null;
            searchNavigationScope = null;
            searchActive = false;
            categoryTree.FocusedNodeChanged -= CategoryTree_FocusedNodeChanged;
            categoryTree.BeginUpdate();

            try
            {
                categoryTree.ClearNodes();
                ClearSettingGroups();
                // Clearing the search box here ends any active search, since the new tree has
                // different nodes.
                searchControl.EditValue = null;

                if (component == null)
                {
                    return;
                }

                var navigationSettings = new List<SettingInfo>();

                // Sections are readable, browsable, serializable public properties whose type
                // implements IAXSerializableBase, sorted by display name case-insensitively.
                foreach (var sectionProperty in component.GetType()
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(IsVisibleSerializableProperty)
                    .Where(property => typeof(IAXSerializableBase).IsAssignableFrom(property.PropertyType))
                    .OrderBy(GetDisplayName, StringComparer.CurrentCultureIgnoreCase))
                {
                    object section;

                    try
                    {
                        section = sectionProperty.GetValue(component);
                    }
                    catch (Exception exception)
                    {
                        // A section whose getter throws is logged and left out, so one faulty
                        // section does not block the others.
                        SupervisorCore.LogException(exception, LogSeverityEnum.Error);
                        continue;
                    }

                    if (section == null)
                    {
                        continue;
                    }

                    // NastaveniBase sections supply their own caption; any other section falls
                    // back to the property's display name.
                    var sectionCaption = section is NastaveniBase namedSection
                        ? namedSection.Caption
                        : GetDisplayName(sectionProperty);

                    var sectionNavigation = new NavigationItem(sectionCaption);
                    var sectionNode = categoryTree.AppendNode(new object[] { sectionCaption }, null);
                    sectionNode.Tag = sectionNavigation;

                    var sectionSettings = GetSettings(section, sectionCaption).ToList();
                    // Collected across all sections so that a single set of group definitions
                    // covers the whole component.
                    navigationSettings.AddRange(sectionSettings);

                    foreach (var categoryGroup in sectionSettings
                        .GroupBy(setting => setting.Category)
                        .OrderBy(group => group.Key, StringComparer.CurrentCultureIgnoreCase))
                    {
                        AddCategory(sectionNode, sectionNavigation, categoryGroup.Key, categoryGroup.ToList());
                    }
                }

                // Builds only the group definitions; no settings controls exist until a node is
                // focused.
                BuildSettingDefinitions(navigationSettings);
            }
            finally
            {
                categoryTree.EndUpdate();
                categoryTree.FocusedNodeChanged += CategoryTree_FocusedNodeChanged;
            }

            foreach (TreeListNode sectionNode in categoryTree.Nodes)
            {
                sectionNode.Expanded = true;
            }

            // Walks down the first child at each level to the deepest first node. For example, a
            // first section whose first category is "Network - Proxy" ends on the "Proxy" node.
            // With the handler now attached, focusing it calls ShowSettings.
            if (categoryTree.Nodes.Count > 0)
            {
                var firstCategoryNode = categoryTree.Nodes[0];
                while (firstCategoryNode.Nodes.Count > 0)
                {
                    firstCategoryNode = firstCategoryNode.Nodes[0];
                }

                categoryTree.FocusedNode = firstCategoryNode;
            }
        }

        /// <summary>
        /// Returns the direct settings of one section. Properties whose type is itself a
        /// serializable section type are excluded here and never walked, so sections are one level
        /// deep.
        /// </summary>
        private static IEnumerable<SettingInfo> GetSettings(object section, string sectionCaption)
        {
            return section.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(IsVisibleSerializableProperty)
                .Where(property => !typeof(IAXSerializableBase).IsAssignableFrom(property.PropertyType))
                .Select(property => new SettingInfo(section, property, sectionCaption, GetCategory(property)))
                .OrderBy(setting => setting.DisplayName, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Adds the settings to the section node and to every node along the category path, so
        /// selecting any ancestor shows all settings below it. For "Network - Proxy" the section,
        /// "Network" and "Proxy" nodes all receive the same settings. Existing child nodes are
        /// reused when their caption matches case-insensitively.
        /// </summary>
        private void AddCategory(TreeListNode sectionNode, NavigationItem sectionNavigation, string category, IReadOnlyCollection<SettingInfo> settings)
        {
            sectionNavigation.Settings.AddRange(settings);
            var parentNode = sectionNode;

            foreach (var part in SplitCategory(category))
            {
                var categoryNode = parentNode.Nodes.FirstOrDefault(node => string.Equals(
                    Convert.ToString(node.GetValue(0)),
                    part,
                    StringComparison.CurrentCultureIgnoreCase));

                NavigationItem navigation;
                if (categoryNode == null)
                {
                    navigation = new NavigationItem(part);
                    categoryNode = categoryTree.AppendNode(new object[] { part }, parentNode);
                    categoryNode.Tag = navigation;
                }
                else
                {
                    navigation = (NavigationItem)categoryNode.Tag;
                }

                navigation.Settings.AddRange(settings);
                parentNode = categoryNode;
            }
        }

        /// <summary>
        /// Splits a category into tree levels on a hyphen surrounded by whitespace: "A - B" gives
        /// two levels, while "A-B" stays one. Blank categories fall into the default category.
        /// </summary>
        private static IEnumerable<string> SplitCategory(string category)
        {
            if (string.IsNullOrWhiteSpace(category))
            {
                return new[] { "Obecné" };
            }

            var path = Regex.Split(category, @"\s+-\s+")
                .Where(part => !string.IsNullOrWhiteSpace(part))
                .ToArray();

            // If splitting leaves no parts, as " - " does (two empty pieces, both dropped), the
            // raw category is kept as a single level.
            return path.Length == 0 ? new[] { category } : path;
        }

        /// <summary>
        /// Ignored while filtering hides nodes. Without search text, the new node's settings are
        /// shown directly. With search text, the node becomes the search scope and results are
        /// refreshed at once, cancelling any pending debounce.
        /// </summary>
        private void CategoryTree_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (filteringCategoryTree)
            {
                return;
            }

            selectedNavigation = e.Node?.Tag as NavigationItem;

            if (string.IsNullOrWhiteSpace(searchControl.Text))
            {
                ShowSettings(selectedNavigation);
            }
            else
            {
                searchTimer.Stop();
                searchNavigationScope = selectedNavigation;
                ApplySearchResults(NormalizeForSearch(searchControl.Text));
            }
        }

        /// <summary>
        /// Clicking the node that already has focus changes no focus, so FocusedNodeChanged does
        /// not fire. This handler re-scopes an active search to the clicked node when it differs
        /// from the current scope, for example right after a search began with a null scope.
        /// </summary>
        private void CategoryTree_Click(object sender, EventArgs e)
        {
            if (!searchActive || filteringCategoryTree)
            {
                return;
            }

            var clickedNavigation = categoryTree.FocusedNode?.Tag as NavigationItem;
            if (clickedNavigation == null || ReferenceEquals(searchNavigationScope, clickedNavigation))
            {
                return;
            }

            searchTimer.Stop();
            selectedNavigation = clickedNavigation;
            searchNavigationScope = clickedNavigation;
            ApplySearchResults(NormalizeForSearch(searchControl.Text));
        }

        /// <summary>
        /// Shows exactly the settings of one navigation node; a null node gives an empty set and
        /// hides every group. Only groups holding at least one of these settings are created, and
        /// group captions are reset to the bare category, replacing the "section — category" form
        /// used by search.
        /// </summary>
        private void ShowSettings(NavigationItem navigation)
        {
            var visibleSettings = new HashSet<SettingInfo>(
                navigation?.Settings ?? Enumerable.Empty<SettingInfo>(),
                SettingInfoComparer.Instance);

            BeginSettingsUpdate();
            try
            {
                EnsureGroupsCreated(groupDefinitions.Where(group => group.Settings.Any(visibleSettings.Contains)));

                foreach (var group in settingGroups)
                {
                    group.Table.SuspendLayout();
                    group.Control.Text = group.Category;

                    var groupVisible = false;
                    foreach (var row in group.Rows)
                    {
                        var visible = visibleSettings.Contains(row.Setting);
                        SetRowVisible(row, visible);
                        groupVisible |= visible;
                    }

                    group.Control.Visible = groupVisible;
                    group.Table.ResumeLayout(false);
                }
            }
            finally
            {
                EndSettingsUpdate();
            }

            ScrollToTop();
        }

        /// <summary>
        /// Existing group controls are disposed first because they belong to the previous
        /// component. Duplicates by target and property are removed before grouping.
        /// </summary>
        private void BuildSettingDefinitions(IEnumerable<SettingInfo> settings)
        {
            ClearSettingGroups();
            groupDefinitions.AddRange(settings
                .Distinct(SettingInfoComparer.Instance)
                .GroupBy(setting => new SettingGroupKey(setting.SectionCaption, setting.Category))
                .OrderBy(group => group.Key.SectionCaption, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(group => group.Key.Category, StringComparer.CurrentCultureIgnoreCase)
                .Select(group => new SettingGroupDefinition(group.Key, group.ToList())));
        }

        /// <summary>
        /// Creates controls only for definitions without a view yet; the Any lookup is linear over
        /// created groups.
        /// </summary>
        private void EnsureGroupsCreated(IEnumerable<SettingGroupDefinition> definitions)
        {
            foreach (var definition in definitions)
            {
                if (settingGroups.Any(group => group.Key.Equals(definition.Key)))
                {
                    continue;
                }

                var group = CreateSettingsGroup(definition.Key, definition.Settings);
                settingGroups.Add(group);
                settingsPanel.Controls.Add(group.Control);
            }

            // Re-stacks the z-order in a fixed sort by section then category. For top-docked
            // controls this sets their vertical order, so groups created lazily land in a stable
            // position rather than in creation order.
            foreach (var group in settingGroups
                .OrderByDescending(group => group.SectionCaption, StringComparer.CurrentCultureIgnoreCase)
                .ThenByDescending(group => group.Category, StringComparer.CurrentCultureIgnoreCase))
            {
                group.Control.BringToFront();
            }

            // Newly added groups need the same width adjustment a resize would give.
            SettingsScroll_Resize(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds one group box holding a two-column table: labels take 43% of the width and
        /// editors 57%. Each setting gets one auto-sized row and is registered in allBindings and
        /// in the group's rows.
        /// </summary>
        private SettingGroupView CreateSettingsGroup(SettingGroupKey key, IEnumerable<SettingInfo> settings)
        {
            var group = new GroupControl
            {
                Text = key.Category,
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(10, 8, 10, 10),
                Margin = new Padding(0, 8, 0, 0)
            };

            var table = new TableLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 2,
                Dock = DockStyle.Top,
                Padding = new Padding(0, 4, 0, 2),
                Margin = Padding.Empty
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 43));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 57));

            var groupView = new SettingGroupView(key.SectionCaption, key.Category, group, table);
            int rowIndex = 0;
            foreach (var setting in settings.OrderBy(s => s.DisplayName, StringComparer.CurrentCultureIgnoreCase))
            {
                var editor = CreateEditor(setting);
                var label = new LabelControl
                {
                    Text = setting.DisplayName,
                    AutoSizeMode = LabelAutoSizeMode.Vertical,
                    Dock = DockStyle.Fill
                };
                label.Appearance.TextOptions.VAlignment = VertAlignment.Center;
                label.Padding = new Padding(0, 5, 12, 5);

                editor.Dock = DockStyle.Top;
                editor.Margin = new Padding(0, 4, 0, 4);
                // Disabled when the property has no setter or carries ReadOnly(true).
                editor.Enabled = setting.Property.CanWrite && !IsReadOnly(setting.Property);
                // Attached after CreateEditor has set the initial value, so loading does not stage
                // anything. Later edits stage the raw editor value, which is converted only in
                // TryApplyChanges.
                editor.EditValueChanged += (sender, eventArgs) =>
                {
                    stagedValues[setting] = editor.EditValue;
                };

                SetSettingToolTip(label, setting);
                SetSettingToolTip(editor, setting);

                table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                table.Controls.Add(label, 0, rowIndex);
                table.Controls.Add(editor, 1, rowIndex);

                var binding = new SettingBinding(setting, editor);
                allBindings.Add(binding);
                groupView.Rows.Add(new SettingRowView(setting, label, editor));
                rowIndex++;
            }

            group.Controls.Add(table);
            return groupView;
        }

        /// <summary>
        /// Settings without a description get no tooltip at all, on neither label nor editor.
        /// </summary>
        private void SetSettingToolTip(Control control, SettingInfo setting)
        {
            if (string.IsNullOrWhiteSpace(setting.Description))
            {
                return;
            }

            toolTipController.SetTitle(control, setting.DisplayName);
            toolTipController.SetToolTip(control, setting.Description);
            toolTipController.SetToolTipIconType(control, ToolTipIconType.Information);
        }

        /// <summary>
        /// Entering search from an empty box resets the scope to null, so a new search spans all
        /// settings until a node is chosen. Clearing the box applies immediately so the normal view
        /// returns without delay; typing only restarts the debounce timer.
        /// </summary>
        private void SearchControl_EditValueChanged(object sender, EventArgs e)
        {
            searchTimer.Stop();

            var hasSearchText = !string.IsNullOrWhiteSpace(searchControl.Text);
            if (hasSearchText && !searchActive)
            {
                searchActive = true;
                searchNavigationScope = null;
            }
            else if (!hasSearchText)
            {
                searchActive = false;
                searchNavigationScope = null;
            }

            if (!hasSearchText)
            {
                ApplySearchFilter();
                return;
            }

            searchTimer.Start();
        }

        private void SearchTimer_Tick(object sender, EventArgs e)
        {
            searchTimer.Stop();
            ApplySearchFilter();
        }

        /// <summary>
        /// Filters the tree on every run. An empty normalized query restores the last selected
        /// node's view instead of showing search results.
        /// </summary>
        private void ApplySearchFilter()
        {
            var normalizedQuery = NormalizeForSearch(searchControl.Text);

            FilterCategoryTree(normalizedQuery);

            if (string.IsNullOrEmpty(normalizedQuery))
            {
                ShowSettings(selectedNavigation);
                return;
            }

            ApplySearchResults(normalizedQuery);
        }

        /// <summary>
        /// A row is visible when it is in scope and either its group's section or category matches,
        /// or its own name does. For example, query "proxy" shows every in-scope row of a "Network
        /// - Proxy" group even if no row name contains it. Only groups with at least one such row
        /// are created, and captions show "section — category" so results from different sections
        /// stay distinguishable.
        /// </summary>
        private void ApplySearchResults(string query)
        {
            var allSettings = searchNavigationScope?.Settings ?? groupDefinitions.SelectMany(g => g.Settings);
            var scope = new HashSet<SettingInfo>(allSettings, SettingInfoComparer.Instance);

            var matchingGroups = groupDefinitions
                .Where(group => group.Matches(query, scope))
                .ToList();

            BeginSettingsUpdate();
            try
            {
                EnsureGroupsCreated(matchingGroups);

                foreach (var group in settingGroups)
                {
                    group.Table.SuspendLayout();

                    var categoryMatches = group.CategoryMatches(query);
                    bool groupVisible = false;

                    foreach (var row in group.Rows)
                    {
                        var visible = scope.Contains(row.Setting)
                            && (categoryMatches || row.Setting.Matches(query));

                        SetRowVisible(row, visible);
                        groupVisible |= visible;
                    }

                    group.Control.Text = group.SectionCaption + " — " + group.Category;
                    group.Control.Visible = groupVisible;
                    group.Table.ResumeLayout(false);
                }
            }
            finally
            {
                EndSettingsUpdate();
            }

            ScrollToTop();
        }

        /// <summary>
        /// The flag keeps the focus handler inert while hidden nodes move focus. Nodes are expanded
        /// so matches are visible, but clearing the query does not collapse them again.
        /// </summary>
        private void FilterCategoryTree(string query)
        {
            filteringCategoryTree = true;
            categoryTree.BeginUpdate();

            try
            {
                foreach (TreeListNode node in categoryTree.Nodes)
                {
                    FilterCategoryNode(node, query);
                }

                if (!string.IsNullOrEmpty(query))
                {
                    categoryTree.ExpandAll();
                }
            }
            finally
            {
                categoryTree.EndUpdate();
                filteringCategoryTree = false;
            }
        }

        /// <summary>
        /// Visits children before deciding on the node itself, with non-short-circuit OR so every
        /// descendant gets its visibility set. A node stays visible if it or any descendant
        /// matches; an empty query makes everything visible.
        /// </summary>
        private static bool FilterCategoryNode(TreeListNode node, string query)
        {
            var childMatches = false;
            foreach (TreeListNode childNode in node.Nodes)
            {
                childMatches |= FilterCategoryNode(childNode, query);
            }

            var navigation = node.Tag as NavigationItem;
            var selfMatches = string.IsNullOrEmpty(query) || (navigation?.Matches(query) ?? false);
            node.Visible = selfMatches || childMatches;
            return node.Visible;
        }

        /// <summary>
        /// Clearing the search first, then hiding every row except the target one. Groups never
        /// created are not searched, which is why callers pass a setting taken from a binding.
        /// </summary>
        private void ShowSetting(SettingInfo setting)
        {
            searchControl.EditValue = null;

            foreach (var group in settingGroups)
            {
                var groupContainsSetting = group.Rows.Any(row => SettingInfoComparer.Instance.Equals(row.Setting, setting));
                group.Control.Visible = groupContainsSetting;

                foreach (var row in group.Rows)
                {
                    SetRowVisible(row, groupContainsSetting && SettingInfoComparer.Instance.Equals(row.Setting, setting));
                }
            }

            ScrollToTop();
        }

        private static void SetRowVisible(SettingRowView row, bool visible)
        {
            row.Label.Visible = visible;
            row.Editor.Visible = visible;
        }

        /// <summary>
        /// Layout is suspended and painting stopped while many rows change visibility. The message
        /// is only sent when a handle exists, because reading Handle would otherwise create one.
        /// </summary>
        private void BeginSettingsUpdate()
        {
            settingsScroll.SuspendLayout();
            settingsPanel.SuspendLayout();

            if (settingsScroll.IsHandleCreated)
            {
                NativeMethods.SendMessage(settingsScroll.Handle, WmSetRedraw, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Resumes layout inner panel first, then re-enables painting and forces an immediate full
        /// repaint, since nothing was drawn while redraw was off.
        /// </summary>
        private void EndSettingsUpdate()
        {
            settingsPanel.ResumeLayout(performLayout: true);
            settingsScroll.ResumeLayout(performLayout: true);

            if (settingsScroll.IsHandleCreated)
            {
                NativeMethods.SendMessage(settingsScroll.Handle, WmSetRedraw, new IntPtr(1), IntPtr.Zero);
                settingsScroll.Invalidate(invalidateChildren: true);
                settingsScroll.Update();
            }
        }

        /// <summary>
        /// Every display change starts the list from its first group.
        /// </summary>
        private void ScrollToTop()
        {
            if (settingsScroll.VerticalScroll.Visible)
            {
                settingsScroll.VerticalScroll.Value = settingsScroll.VerticalScroll.Minimum;
            }

            settingsScroll.PerformLayout();
        }

        /// <summary>
        /// Chooses an editor by the property type, looking through Nullable. A staged value wins
        /// over the live property value, so editors recreated after regrouping keep unsaved edits.
        /// </summary>
        private BaseEdit CreateEditor(SettingInfo setting)
        {
            var propertyType = setting.Property.PropertyType;
            var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            var value = stagedValues.TryGetValue(setting, out var stagedValue)
                ? stagedValue
                : setting.Property.GetValue(setting.Target);

            if (underlyingType == typeof(bool))
            {
                var editor = new CheckEdit();
                editor.Properties.Caption = string.Empty;
                // Nullable booleans allow the grayed third state to represent null.
                editor.Properties.AllowGrayed = Nullable.GetUnderlyingType(propertyType) != null;
                editor.EditValue = value;
                return editor;
            }

            if (underlyingType.IsEnum)
            {
                var editor = new ComboBoxEdit();
                editor.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
                // Items are the enum values themselves, and text entry is disabled, so only
                // defined members can be picked.
                editor.Properties.Items.AddRange(Enum.GetValues(underlyingType).Cast<object>().ToArray());
                editor.EditValue = value;
                return editor;
            }

            if (IsNumeric(underlyingType))
            {
                var editor = new SpinEdit();
                // Floating types show four decimal places; integer types show none.
                var isFloat = underlyingType == typeof(float) || underlyingType == typeof(double) || underlyingType == typeof(decimal);
                editor.Properties.IsFloatValue = isFloat;
                editor.Properties.Mask.UseMaskAsDisplayFormat = true;
                editor.Properties.Mask.EditMask = isFloat ? "n4" : "n0";
                editor.EditValue = value;
                return editor;
            }

            if (underlyingType == typeof(DateTime))
            {
                var editor = new DateEdit { Properties = { CalendarTimeEditing = DefaultBoolean.True } };
                editor.EditValue = value;
                return editor;
            }

            if (underlyingType == typeof(Color))
            {
                var editor = new ColorEdit();
                editor.EditValue = value;
                return editor;
            }

            // Any other type, including string and Guid, falls back to a text editor. Properties
            // marked with PasswordPropertyText get masked input.
            var textEditor = new TextEdit { EditValue = value };
            if (setting.Property.GetCustomAttribute<PasswordPropertyTextAttribute>(true) != null)
            {
                textEditor.Properties.UseSystemPasswordChar = true;
            }

            return textEditor;
        }

        /// <summary>
        /// Iterates over a snapshot because removing controls changes the collection being
        /// enumerated. Bindings are cleared with their editors, while staged values are kept.
        /// </summary>
        private void ClearSettingGroups()
        {
            foreach (var control in settingsPanel.Controls.Cast<Control>().ToArray())
            {
                settingsPanel.Controls.Remove(control);
                control.Dispose();
            }

            settingGroups.Clear();
            allBindings.Clear();
        }

        /// <summary>
        /// Width is one pixel less than the client area with a floor of 300, and groups subtract
        /// the panel's horizontal padding with a floor of 260. A client width of 800 gives a
        /// 799-pixel panel and 799 − 44 = 755-pixel groups.
        /// </summary>
        private void SettingsScroll_Resize(object sender, EventArgs e)
        {
            var width = Math.Max(300, settingsScroll.ClientSize.Width - 1);
            settingsPanel.Width = width;

            foreach (var group in settingsPanel.Controls.OfType<GroupControl>())
            {
                group.Width = Math.Max(260, width - settingsPanel.Padding.Horizontal);
            }
        }

        /// <summary>
        /// Accepts readable, non-indexed properties that carry AXSerializableAttribute (searched
        /// with inheritance) and are not marked Browsable(false). The base class's
        /// SerializeAllProperties switch is excluded by declaring type and name.
        /// </summary>
        private static bool IsVisibleSerializableProperty(PropertyInfo property)
        {
            if (!property.CanRead || property.GetIndexParameters().Length > 0)
            {
                return false;
            }

            if (property.DeclaringType == typeof(AXSerializableBase) && property.Name == "SerializeAllProperties")
            {
                return false;
            }

            var browsable = property.GetCustomAttribute<BrowsableAttribute>(true);
            if (browsable != null && !browsable.Browsable)
            {
                return false;
            }

            return property.GetCustomAttributes(true).OfType<AXSerializableAttribute>().FirstOrDefault() != null;
        }

        private static bool IsReadOnly(PropertyInfo property)
        {
            // Only an explicit ReadOnly(true) counts; a missing attribute means editable.
            return property.GetCustomAttribute<ReadOnlyAttribute>(true)?.IsReadOnly == true;
        }

        /// <summary>
        /// Missing, default or blank categories all map to the same default category name, so such
        /// settings share one group per section.
        /// </summary>
        private static string GetCategory(PropertyInfo property)
        {
            var category = property.GetCustomAttribute<CategoryAttribute>(true);
            return category == null || category.IsDefaultAttribute() || string.IsNullOrWhiteSpace(category.Category)
                ? "Obecné"
                : category.Category;
        }

        /// <summary>
        /// Without an explicit non-default DisplayName attribute, the property name is split into
        /// words.
        /// </summary>
        private static string GetDisplayName(PropertyInfo property)
        {
            var displayName = property.GetCustomAttribute<DisplayNameAttribute>(true);
            return displayName == null || displayName.IsDefaultAttribute()
                ? Humanize(property.Name)
                : displayName.DisplayName;
        }

        /// <summary>
        /// Inserts a space where an ASCII lowercase letter or digit is followed by an uppercase
        /// letter, including Czech uppercase letters, and turns underscores into spaces.
        /// "TimeoutMs" becomes "Timeout Ms"; "Log_Level" becomes "Log Level".
        /// </summary>
        private static string Humanize(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return name;
            }

            var value = Regex.Replace(name, "(?<=[a-z0-9])(?=[A-ZÁČĎÉĚÍŇÓŘŠŤÚŮÝŽ])", " ");
            return value.Replace('_', ' ');
        }

        /// <summary>
        /// Decomposes to FormD, drops the non-spacing marks and lowercases, so "Šířka" and "sirka"
        /// compare equal. Blank input yields an empty string, which callers treat as "no query".
        /// </summary>
        private static string NormalizeForSearch(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            var normalized = value.Normalize(NormalizationForm.FormD);
            var builder = new StringBuilder(normalized.Length);
            foreach (var character in normalized)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(character) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(char.ToLowerInvariant(character));
                }
            }

            return builder.ToString().Normalize(NormalizationForm.FormC);
        }

        private static bool IsNumeric(Type type)
        {
            return type == typeof(byte)
                || type == typeof(sbyte)
                || type == typeof(short)
                || type == typeof(ushort)
                || type == typeof(int)
                || type == typeof(uint)
                || type == typeof(long)
                || type == typeof(ulong)
                || type == typeof(float)
                || type == typeof(double)
                || type == typeof(decimal);
        }

        /// <summary>
        /// Converts a raw editor value to the property type. Strings pass through Convert.ToString.
        /// Null, DBNull or blank text become null only for nullable or reference targets. Values
        /// already of the target type are returned unchanged. Enums parse from text or from their
        /// underlying number, and Guid parses from text. Otherwise the type's TypeConverter is
        /// tried on the value, then on its string form, with Convert.ChangeType as the last resort.
        /// For example, decimal 12 for an int property fails the direct converter check but
        /// converts as "12". Failures throw, which TryApplyChanges reports.
        /// </summary>
        private static object ConvertEditorValue(object value, Type destinationType)
        {
            var underlyingType = Nullable.GetUnderlyingType(destinationType);
            var targetType = underlyingType ?? destinationType;

            if (targetType == typeof(string))
            {
                return value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
            }

            if ((value == null || value == DBNull.Value || (value is string text && string.IsNullOrWhiteSpace(text)))
                && (underlyingType != null || !destinationType.IsValueType))
            {
                return null;
            }

            if (value != null && targetType.IsInstanceOfType(value))
            {
                return value;
            }

            if (targetType.IsEnum)
            {
                if (value is string enumText)
                {
                    return Enum.Parse(targetType, enumText);
                }

                return Enum.ToObject(targetType, value);
            }

            if (targetType == typeof(Guid))
            {
                return Guid.Parse(Convert.ToString(value, CultureInfo.CurrentCulture));
            }

            var converter = TypeDescriptor.GetConverter(targetType);
            if (converter.CanConvertFrom(value?.GetType() ?? typeof(string)))
            {
                return converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
            }

            if (converter.CanConvertFrom(typeof(string)))
            {
                return converter.ConvertFromString(null, CultureInfo.CurrentCulture, Convert.ToString(value, CultureInfo.CurrentCulture));
            }

            return Convert.ChangeType(value, targetType, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reflection wraps exceptions thrown by getters and setters in TargetInvocationException;
        /// unwrapping shows the user the setter's own message.
        /// </summary>
        private static Exception UnwrapException(Exception exception)
        {
            while (exception is TargetInvocationException targetInvocation && targetInvocation.InnerException != null)
            {
                exception = targetInvocation.InnerException;
            }

            return exception;
        }

        /// <summary>
        /// Backs one tree node: its caption plus all settings at or below it. Tree filtering keeps
        /// a node when its caption or any of its settings' name, category or section contains the
        /// query.
        /// </summary>
        private sealed class NavigationItem
        {
            public NavigationItem(string caption)
            {
                Caption = caption;
                SearchCaption = NormalizeForSearch(caption);
            }

            public string Caption { get; }
            private string SearchCaption { get; }
            public List<SettingInfo> Settings { get; } = new List<SettingInfo>();

            public bool Matches(string normalizedQuery)
            {
                return SearchCaption.Contains(normalizedQuery) || Settings.Any(s => s.MatchesTree(normalizedQuery));
            }
        }

        /// <summary>
        /// Snapshot of one editable property on one section object, with its display name,
        /// category, description and pre-normalized search texts.
        /// </summary>
        private sealed class SettingInfo
        {
            public SettingInfo(object target, PropertyInfo property, string sectionCaption, string category)
            {
                Target = target;
                Property = property;
                SectionCaption = sectionCaption;
                Category = category;
                DisplayName = GetDisplayName(property);
                // An explicit Description attribute wins; otherwise the text comes from
                // NastaveniProgramuDescriptions.
                Description = property.GetCustomAttribute<DescriptionAttribute>(true)?.Description
                    ?? NastaveniProgramuDescriptions.GetDescription(property, DisplayName, category);
                // Includes the raw property name so a setting can be found by either its displayed
                // or its code name.
                SearchText = NormalizeForSearch(DisplayName + " " + property.Name);
                SearchCategory = NormalizeForSearch(category);
                SearchSection = NormalizeForSearch(sectionCaption);
            }

            public object Target { get; }
            public PropertyInfo Property { get; }
            public string SectionCaption { get; }
            public string Category { get; }
            public string DisplayName { get; }
            public string Description { get; }
            private string SearchText { get; }
            private string SearchCategory { get; }
            private string SearchSection { get; }

            /// <summary>
            /// Row-level match uses the name only; category and section matches are decided per
            /// group.
            /// </summary>
            public bool Matches(string normalizedQuery)
            {
                return SearchText.Contains(normalizedQuery);
            }

            public bool MatchesTree(string normalizedQuery)
            {
                return SearchText.Contains(normalizedQuery)
                    || SearchCategory.Contains(normalizedQuery)
                    || SearchSection.Contains(normalizedQuery);
            }
        }

        /// <summary>
        /// Identifies a settings group by section caption and category. Equality is case-sensitive,
        /// while tree node reuse in AddCategory ignores case.
        /// </summary>
        private sealed class SettingGroupKey : IEquatable<SettingGroupKey>
        {
            public SettingGroupKey(string sectionCaption, string category)
            {
                SectionCaption = sectionCaption;
                Category = category;
            }

            public string SectionCaption { get; }
            public string Category { get; }

            public bool Equals(SettingGroupKey other)
            {
                return other != null
                    && string.Equals(SectionCaption, other.SectionCaption, StringComparison.CurrentCulture)
                    && string.Equals(Category, other.Category, StringComparison.CurrentCulture);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as SettingGroupKey);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(SectionCaption, Category);
            }
        }

        /// <summary>
        /// Control-free description of a group, used to decide which groups a search needs before
        /// creating any controls.
        /// </summary>
        private sealed class SettingGroupDefinition
        {
            private readonly string searchSection;
            private readonly string searchCategory;

            public SettingGroupDefinition(SettingGroupKey key, List<SettingInfo> settings)
            {
                Key = key;
                Settings = settings;
                searchSection = NormalizeForSearch(key.SectionCaption);
                searchCategory = NormalizeForSearch(key.Category);
            }

            public SettingGroupKey Key { get; }
            public List<SettingInfo> Settings { get; }

            /// <summary>
            /// Applies the same visibility rule as ApplySearchResults, so a group is created only
            /// when it will show at least one row.
            /// </summary>
            public bool Matches(string normalizedQuery, HashSet<SettingInfo> scope)
            {
                var categoryMatches = searchSection.Contains(normalizedQuery)
                    || searchCategory.Contains(normalizedQuery);

                return Settings.Any(s => scope.Contains(s) && (categoryMatches || s.Matches(normalizedQuery)));
            }
        }

        /// <summary>
        /// Created controls for one group, with its rows in display order and normalized captions
        /// for category matching.
        /// </summary>
        private sealed class SettingGroupView
        {
            private readonly string searchSection;
            private readonly string searchCategory;

            public SettingGroupView(string sectionCaption, string category, GroupControl control, TableLayoutPanel table)
            {
                Key = new SettingGroupKey(sectionCaption, category);
                SectionCaption = sectionCaption;
                Category = category;
                Control = control;
                Table = table;
                searchSection = NormalizeForSearch(sectionCaption);
                searchCategory = NormalizeForSearch(category);
            }

            public SettingGroupKey Key { get; }
            public string SectionCaption { get; }
            public string Category { get; }
            public GroupControl Control { get; }
            public TableLayoutPanel Table { get; }
            public List<SettingRowView> Rows { get; } = new List<SettingRowView>();

            /// <summary>
            /// True when the query is in the section or category text; every in-scope row of the
            /// group is then shown regardless of its own name.
            /// </summary>
            public bool CategoryMatches(string normalizedQuery)
            {
                return searchSection.Contains(normalizedQuery) || searchCategory.Contains(normalizedQuery);
            }
        }

        /// <summary>
        /// Links a setting to its label and editor so visibility can be toggled on both together.
        /// </summary>
        private sealed class SettingRowView
        {
            public SettingRowView(SettingInfo setting, LabelControl label, BaseEdit editor)
            {
                Setting = setting;
                Label = label;
                Editor = editor;
            }

            public SettingInfo Setting { get; }
            public LabelControl Label { get; }
            public BaseEdit Editor { get; }
        }

        /// <summary>
        /// Two SettingInfo objects are equal when they wrap the same target instance and the same
        /// PropertyInfo, so separately built instances for one property are treated as one setting.
        /// A null on either side is never equal.
        /// </summary>
        private sealed class SettingInfoComparer : IEqualityComparer<SettingInfo>
        {
            public static readonly SettingInfoComparer Instance = new SettingInfoComparer();

            public bool Equals(SettingInfo x, SettingInfo y)
            {
                return x != null && y != null && ReferenceEquals(x.Target, y.Target) && x.Property == y.Property;
            }

            public int GetHashCode(SettingInfo obj)
            {
                return (obj.Target?.GetHashCode() ?? 0) ^ obj.Property.GetHashCode();
            }
        }

        /// <summary>
        /// Pairs a created editor with its setting for error display in TryApplyChanges.
        /// </summary>
        private sealed class SettingBinding
        {
            public SettingBinding(SettingInfo setting, BaseEdit editor)
            {
                Setting = setting;
                Editor = editor;
            }

            public BaseEdit Editor { get; }
            public SettingInfo Setting { get; }
        }
    }
}
