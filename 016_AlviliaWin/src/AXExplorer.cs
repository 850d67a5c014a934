/*
 * Shows a folder in a WebBrowser, with a read-only breadcrumb bar of AXBreadCrumbNode entries
 * above it. When the form's focused data object changes, or the handle is created, UpdatePAth
 * takes a subfolder name from that object. It creates that folder under RootPath if needed, resets
 * the breadcrumb to a single node and sends the browser there. Browsing inside the WebBrowser adds
 * or selects breadcrumb nodes in WebBrowser1_Navigated, and breadcrumb clicks or path changes send
 * the browser back to a node's URI. RootPath is refreshed from the AXExplorerControl each time its
 * ObjectChanged event fires.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public class AXExplorer : DevExpress.XtraEditors.XtraUserControl
    {
        private readonly AXExplorerControl _explorer;
        /// <summary>
        /// Last path logged as unreachable, so the same outage is not logged twice in a row;
        /// cleared after a folder is set up successfully.
        /// </summary>
        private string _lastUnavailableNetworkPath;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private DevExpress.XtraEditors.BreadCrumbEdit breadCrumbEdit1;
        private DevExpress.XtraLayout.LayoutControl AXExplorerlayoutControl1ConvertedLayout;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem webBrowser1item;
        private DevExpress.XtraLayout.LayoutControlItem breadCrumbEdit1item;
        private DevExpress.Utils.SvgImageCollection svgImageCollection1;

        /// <summary>
        /// Base folder for the per-object subfolders, set by updatecontrol.
        /// </summary>
        public string RootPath { get; set; }

        /// <summary>
        /// Trail of visited URL strings, kept by WebBrowser1_Navigating.
        /// </summary>
        LinkedList<string> FixedNavigation=new LinkedList<string>();

        public AXExplorer(AXExplorerControl explorer)
        {
            _explorer = explorer;
            explorer.ObjectChanged += Explorer_ObjectChanged;
            updatecontrol(explorer);
            // explorer.Form must be a FormData; otherwise the cast yields null and the event
            // subscription on the next lines throws.
            var form = explorer.Form as Aplikace.Forms.FormData;
            Form=form;
            form.FocusedDataObjectChanged += Form_FocusedDataObjectChanged;
            InitializeComponent();
            breadCrumbEdit1.Properties.ReadOnly = true;
            webBrowser1.Navigated += WebBrowser1_Navigated;
            webBrowser1.Navigating += WebBrowser1_Navigating;
            breadCrumbEdit1.Properties.NodeClick+= Properties_NodeClick;
            breadCrumbEdit1.Properties.PathChanged+= Properties_PathChanged;
            // Breadcrumb paths use ';' between segments; the 'redo' button turns them back into
            // backslashes to get a file-system path.
            breadCrumbEdit1.Properties.PathSeparator = ";";
            breadCrumbEdit1.Properties.ReadOnly = true;
            // Unsubscribing on dispose stops the explorer and form from keeping this control alive
            // through their event handlers.
            this.Disposed += AXExplorer_Disposed;
        }

        private void AXExplorer_Disposed(object sender, EventArgs e)
        {
            _explorer.ObjectChanged -= Explorer_ObjectChanged;
            if (Form != null)
            {
                Form.FocusedDataObjectChanged -= Form_FocusedDataObjectChanged;
            }
        }

        /// <summary>
        /// A URL already in the trail cuts off every entry after it, and a new URL is appended. For
        /// example, with trail A,B,C, going to A leaves A, and going to D gives A,B,C,D.
        /// </summary>
        private void WebBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if(e.Url == null)
            {
                return;
            }
            var node = FixedNavigation.Find(e.Url.ToString());
            if (node != null)
            {
                while (FixedNavigation.Last != node)
                {
                    FixedNavigation.RemoveLast();
                }
            }
            else
            {
                FixedNavigation.AddLast(e.Url.ToString());
            }
        }

        /// <summary>
        /// Uses the explorer's RootPath, or SupervisorCore.DocumentsPath when it is null or
        /// whitespace. The browser is not renavigated here, so a new root only takes effect on the
        /// next UpdatePAth.
        /// </summary>
        private void updatecontrol(AXExplorerControl explorer)
        {
            if (string.IsNullOrWhiteSpace(explorer.RootPath))
            {
              RootPath= SupervisorCore.DocumentsPath;
            }
            else
            {
                RootPath = explorer.RootPath;
            }
        }

        private void Explorer_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // Only an AXExplorerControl sender refreshes RootPath; any other sender is ignored.
            if(sender is AXExplorerControl explorer)
            {
                updatecontrol(explorer);
            }
        }

        private void Properties_PathChanged(object sender, BreadCrumbPathChangedEventArgs e)
        {
         // Finds the node whose Path equals the new path and sends the browser to its URI; plain
         // BreadCrumbNode instances and unmatched paths are ignored.
         var newnode=   breadCrumbEdit1.Properties.GetAllNodes().FirstOrDefault(x => x.Path==e.Path) as AXBreadCrumbNode;
            if(newnode != null)
            {
                webBrowser1.Url = newnode.URI;
            }
        }

        private void Properties_NodeClick(object sender, BreadCrumbNodeClickEventArgs e)
        {
            // Same as a path change, but takes the URI from the clicked node directly.
            var node = e.Node as AXBreadCrumbNode;
            if (node != null)
            {
                webBrowser1.Url = node.URI;
            }
        }

        private void WebBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs args)
        {
            // The local path is URL-decoded with Latin1 before the disk check; a target that is
            // not an existing folder leaves the breadcrumb unchanged.
            var lastpath = webBrowser1.Url.LocalPath;
            if (lastpath != null)
            {
                string path = System.Web.HttpUtility.UrlDecode(lastpath, System.Text.Encoding.Latin1);

                if (System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo dx = new System.IO.DirectoryInfo(path);

                    breadCrumbEdit1.Properties.GetAllNodes();
                    int i = 0;
                    // A node whose folder has the same full name becomes the selection, and the
                    // method stops there.
                    foreach (var item in breadCrumbEdit1.Properties.GetAllNodes())
                    {
                        i++;
                        if (item is AXBreadCrumbNode axn)
                        {
                            if (axn.DI?.FullName == dx.FullName)
                            {
                                breadCrumbEdit1.SelectedNode = item;
                                return;                                                 
                            }
                        }
                    }

                    // With no match, the folder becomes a child of the selected node and is then
                    // selected itself, so the trail grows by one level per new folder. This relies
                    // on SelectedNode not being null, which UpdatePAth ensures by selecting its
                    // root node.
                    AXBreadCrumbNode node = new AXBreadCrumbNode { DI = dx };
                    
                    breadCrumbEdit1.SelectedNode.ChildNodes.Add(node);
                    breadCrumbEdit1.SelectedNode = node;
                }
            }
        }

        public Aplikace.Forms.FormData Form { get; set; }
        private void Form_FocusedDataObjectChanged(object sender, EventArgs e)
        {
            UpdatePAth();
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdatePAth();
        }
        private void UpdatePAth()
        {
            // BeginInvoke needs a window handle, so nothing is queued before the handle exists or
            // once the control is being disposed.
            if (IsDisposed || Disposing || !IsHandleCreated)
                return;

            // RootPath is read now, before the queued work runs.
            string path = RootPath;
            try
            {
                // The work runs on the UI thread and checks for disposal again, because the
                // control may be torn down before the delegate runs.
                BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        if (this.IsDisposed || this.Disposing || this.webBrowser1 == null || this.webBrowser1.IsDisposed || this.breadCrumbEdit1 == null || this.breadCrumbEdit1.IsDisposed)
                            return;

                        IAXDataDescription dd = this.Form?.FocusedDataObject;
                        if (dd != null)
                        {
                            var st = SupervisorCore.GetMetadata(dd.GetType())?.DisplayName;
                            string us = null;
                            // Picks the subfolder name. Nabidka uses an empty name, so
                            // Path.Combine keeps the root itself. IBlokovaneCislo types use Text1
                            // for ObchodniZakazka and fall back to Cislo when it is blank, so
                            // Cislo 1234 gives folder "1234". Any other type uses ThisString.
                            if (dd.DataType == typeof(Aplikace.Nabidka))
                            {
                                us = "";
                            }
                            else if (typeof(Aplikace.IBlokovaneCislo).IsAssignableFrom(dd.DataType))
                            {
                                if (dd.DataType == typeof(Aplikace.ObchodniZakazka))
                                {
                                    us = dd.GetValue<string>("Text1", null, true);
                                }
                                else
                                {
                                    us = null;
                                }
                                if (string.IsNullOrWhiteSpace(us))
                                {
                                    us = dd.GetValue<long>("Cislo", 0, true).ToString();
                                }
                            }
                            else
                            {
                                us = dd.GetValue<string>("ThisString", null, true);
                            }
                            // Both the metadata display name and a folder name are required; if
                            // either is null, the view stays as it was.
                            if (st != null && us != null)
                            {
                                var combinedPath = Path.Combine(path, us);
                                // For UNC roots the server share is checked first, so an
                                // unreachable share is logged and skipped before any folder is
                                // created. For example, \\srv\docs\x gives \\srv\docs.
                                var networkRoot = GetNetworkRoot(path);
                                if (networkRoot != null && !Directory.Exists(networkRoot))
                                {
                                    LogUnavailableNetworkPath(networkRoot);
                                    return;
                                }

                                try
                                {
                                    // A folder is created only for a non-empty name. An
                                    // IOException is caught here only for network roots; a local
                                    // one reaches the outer handler and is shown to the user.
                                    if (!Directory.Exists(combinedPath) && !string.IsNullOrEmpty(us) && us != "")
                                    {
                                        Directory.CreateDirectory(combinedPath);
                                    }
                                }
                                catch (IOException ex) when (networkRoot != null)
                                {
                                    LogUnavailableNetworkPath(combinedPath, ex);
                                    return;
                                }

                                // Clearing the marker lets a later outage of the same path be
                                // logged again.
                                _lastUnavailableNetworkPath = null;
                                DirectoryInfo di = new DirectoryInfo(combinedPath);
                                AXBreadCrumbNode node = new AXBreadCrumbNode { DI = di };

                                // The full combined path replaces the folder-name caption that the
                                // DI setter assigned. The breadcrumb is reset to this one node,
                                // dropping the trail from the previous object.
                                node.Caption = combinedPath;
                                breadCrumbEdit1.Properties.Nodes.Clear();
                                breadCrumbEdit1.Properties.Nodes.Add(node);
                                breadCrumbEdit1.SelectedNode = node;
                                // Navigated fires later; there the folder matches this node's DI,
                                // so the node stays selected.
                                webBrowser1.Url = new Uri(combinedPath);
                                breadCrumbEdit1.SelectedNode = node;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any error in the queued work is shown to the user instead of leaving the
                        // delegate.
                        SupervisorCore.ShowException(ex);
                    }
                }));
            }
            catch (InvalidOperationException) when (IsDisposed || Disposing || !IsHandleCreated)
            {
                return;
            }
        }

        /// <summary>
        /// Returns the server and share part of a UNC path, null for blank or non-UNC paths, and
        /// the input unchanged when it has fewer than two segments. For example, \\srv\docs\a gives
        /// \\srv\docs, and \\srv gives \\srv.
        /// </summary>
        private static string GetNetworkRoot(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !path.StartsWith("\\\\", StringComparison.Ordinal))
            {
                return null;
            }

            var segments = path.TrimStart('\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length < 2)
            {
                return path;
            }

            return "\\\\" + segments[0] + "\\" + segments[1];
        }

        /// <summary>
        /// Paths are compared case-insensitively against the last logged one. The exception message
        /// is logged when one is given, otherwise a fixed default text.
        /// </summary>
        private void LogUnavailableNetworkPath(string path, IOException ex = null)
        {
            if (string.Equals(_lastUnavailableNetworkPath, path, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            _lastUnavailableNetworkPath = path;
            var details = ex?.Message ?? "Síťový server nebo sdílená složka nejsou dostupné.";
            SupervisorCore.LogEvent("AXExplorer - nedostupná síťová cesta", path + Environment.NewLine + details, LogSeverityEnum.None);
        }

        /// <summary>
        /// Builds a BreadCrumbNode tree by recursing into every subdirectory, tagging each node
        /// with its DirectoryInfo. A failure below a subdirectory is shown and that branch is
        /// skipped, but a failure listing di itself reaches the caller.
        /// </summary>
        private BreadCrumbNode getnodes(DirectoryInfo di,string path=null)
        {
            BreadCrumbNode breadCrumbNode = new BreadCrumbNode(di.Name);
            breadCrumbNode.Tag = di;
            breadCrumbNode.ShowCaption = true;
            foreach (var subdir in di.GetDirectories())
            {
                try
                {
                    breadCrumbNode.ChildNodes.Add(getnodes(subdir));
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
            }
            return breadCrumbNode;
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Buttons are told apart by the string Tag set in InitializeComponent; two buttons carry
        /// the 'up' tag.
        /// </summary>
        private void breadCrumbEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if(e.Button.Tag as string== "up")
            {
                breadCrumbEdit1.GoUp();
            }
            if (e.Button.Tag as string == "left")
            {
                breadCrumbEdit1.GoBack();
            }
            if (e.Button.Tag as string == "right")
            {
                breadCrumbEdit1.GoForward();
            }
            if (e.Button.Tag as string == "redo" && breadCrumbEdit1.SelectedNode != null)
            {
                // The selected node's path has its ';' separators replaced by backslashes and is
                // opened through the shell's "open" verb.
                var path = breadCrumbEdit1.SelectedNode.Path.Replace(breadCrumbEdit1.Properties.PathSeparator, "\\");

                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = path,
                    UseShellExecute = true,
                    Verb = "open"
                };
                System.Diagnostics.Process.Start(psi);
            }
        }

        /// <summary>
        /// Disposes designer components such as the SVG image collection; the base class disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the breadcrumb bar on top with five tagged buttons, and the browser
        /// filling the area below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions6 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions7 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions8 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject10 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject11 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject12 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions9 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject13 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject14 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject15 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject16 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions10 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AXExplorer));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject17 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject18 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject19 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject20 = new DevExpress.Utils.SerializableAppearanceObject();
            this.AXExplorerlayoutControl1ConvertedLayout = new DevExpress.XtraLayout.LayoutControl();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.breadCrumbEdit1 = new DevExpress.XtraEditors.BreadCrumbEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.webBrowser1item = new DevExpress.XtraLayout.LayoutControlItem();
            this.breadCrumbEdit1item = new DevExpress.XtraLayout.LayoutControlItem();
            this.svgImageCollection1 = new DevExpress.Utils.SvgImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.AXExplorerlayoutControl1ConvertedLayout)).BeginInit();
            this.AXExplorerlayoutControl1ConvertedLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.breadCrumbEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.webBrowser1item)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.breadCrumbEdit1item)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // AXExplorerlayoutControl1ConvertedLayout
            // 
            this.AXExplorerlayoutControl1ConvertedLayout.Controls.Add(this.webBrowser1);
            this.AXExplorerlayoutControl1ConvertedLayout.Controls.Add(this.breadCrumbEdit1);
            this.AXExplorerlayoutControl1ConvertedLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AXExplorerlayoutControl1ConvertedLayout.Location = new System.Drawing.Point(0, 0);
            this.AXExplorerlayoutControl1ConvertedLayout.Margin = new System.Windows.Forms.Padding(4);
            this.AXExplorerlayoutControl1ConvertedLayout.Name = "AXExplorerlayoutControl1ConvertedLayout";
            this.AXExplorerlayoutControl1ConvertedLayout.Root = this.layoutControlGroup1;
            this.AXExplorerlayoutControl1ConvertedLayout.Size = new System.Drawing.Size(1265, 772);
            this.AXExplorerlayoutControl1ConvertedLayout.TabIndex = 3;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Location = new System.Drawing.Point(12, 67);
            this.webBrowser1.Margin = new System.Windows.Forms.Padding(4);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(23, 25);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(1241, 693);
            this.webBrowser1.TabIndex = 1;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // breadCrumbEdit1
            // 
            this.breadCrumbEdit1.Location = new System.Drawing.Point(12, 12);
            this.breadCrumbEdit1.Margin = new System.Windows.Forms.Padding(4);
            this.breadCrumbEdit1.Name = "breadCrumbEdit1";
            editorButtonImageOptions6.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions6.ImageUri.Uri = "icon%20builder/actions_arrow1up";
            editorButtonImageOptions6.SvgImageSize = new System.Drawing.Size(20, 20);
            editorButtonImageOptions7.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions7.ImageUri.Uri = "icon%20builder/actions_arrow1up";
            editorButtonImageOptions7.SvgImageSize = new System.Drawing.Size(20, 20);
            editorButtonImageOptions8.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions8.ImageUri.Uri = "icon%20builder/actions_arrow1right";
            editorButtonImageOptions8.SvgImageSize = new System.Drawing.Size(20, 20);
            editorButtonImageOptions9.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions9.ImageUri.Uri = "icon%20builder/actions_arrow1left";
            editorButtonImageOptions9.SvgImageSize = new System.Drawing.Size(24, 24);
            editorButtonImageOptions10.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            editorButtonImageOptions10.ImageUri.Uri = "icon%20builder/actions_arrow1right";
            editorButtonImageOptions10.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("editorButtonImageOptions10.SvgImage")));
            editorButtonImageOptions10.SvgImageSize = new System.Drawing.Size(24, 24);
            this.breadCrumbEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, false, true, editorButtonImageOptions6, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", "up", null, DevExpress.Utils.ToolTipAnchor.Default),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, true, editorButtonImageOptions7, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", "up", null, DevExpress.Utils.ToolTipAnchor.Default),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, true, editorButtonImageOptions8, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject9, serializableAppearanceObject10, serializableAppearanceObject11, serializableAppearanceObject12, "", "right", null, DevExpress.Utils.ToolTipAnchor.Default),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, true, editorButtonImageOptions9, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject13, serializableAppearanceObject14, serializableAppearanceObject15, serializableAppearanceObject16, "", "left", null, DevExpress.Utils.ToolTipAnchor.Default),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions10, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject17, serializableAppearanceObject18, serializableAppearanceObject19, serializableAppearanceObject20, "", "redo", null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.breadCrumbEdit1.Properties.Images = this.svgImageCollection1;
            this.breadCrumbEdit1.Properties.RootImageIndex = 0;
            this.breadCrumbEdit1.Size = new System.Drawing.Size(1241, 44);
            this.breadCrumbEdit1.StyleController = this.AXExplorerlayoutControl1ConvertedLayout;
            this.breadCrumbEdit1.TabIndex = 2;
            this.breadCrumbEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.breadCrumbEdit1_ButtonClick);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.webBrowser1item,
            this.breadCrumbEdit1item});
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(1265, 772);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // webBrowser1item
            // 
            this.webBrowser1item.Control = this.webBrowser1;
            this.webBrowser1item.Location = new System.Drawing.Point(0, 55);
            this.webBrowser1item.Name = "webBrowser1item";
            this.webBrowser1item.Size = new System.Drawing.Size(1245, 697);
            this.webBrowser1item.TextSize = new System.Drawing.Size(0, 0);
            this.webBrowser1item.TextVisible = false;
            // 
            // breadCrumbEdit1item
            // 
            this.breadCrumbEdit1item.Control = this.breadCrumbEdit1;
            this.breadCrumbEdit1item.Location = new System.Drawing.Point(0, 0);
            this.breadCrumbEdit1item.Name = "breadCrumbEdit1item";
            this.breadCrumbEdit1item.Size = new System.Drawing.Size(1245, 55);
            this.breadCrumbEdit1item.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 7);
            this.breadCrumbEdit1item.TextSize = new System.Drawing.Size(0, 0);
            this.breadCrumbEdit1item.TextVisible = false;
            // 
            // svgImageCollection1
            // 
            this.svgImageCollection1.ImageSize = new System.Drawing.Size(24, 24);
            this.svgImageCollection1.Add("actions_folderclose", "image://svgimages/icon builder/actions_folderclose.svg");
            // 
            // AXExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.AXExplorerlayoutControl1ConvertedLayout);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AXExplorer";
            this.Size = new System.Drawing.Size(1265, 772);
            ((System.ComponentModel.ISupportInitialize)(this.AXExplorerlayoutControl1ConvertedLayout)).EndInit();
            this.AXExplorerlayoutControl1ConvertedLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.breadCrumbEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.webBrowser1item)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.breadCrumbEdit1item)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).EndInit();
            this.ResumeLayout(false);
        }
    }
    
    /// <summary>
    /// Breadcrumb node that stores its folder as a URI and rebuilds DI from that URI on each read.
    /// </summary>
    public class AXBreadCrumbNode:BreadCrumbNode
    {
        public Uri URI { get; set; }
        /// <summary>
        /// The getter decodes the URI's local path and returns a new DirectoryInfo only while the
        /// folder exists, otherwise null, so FullName matches fail for deleted folders. The setter
        /// stores the folder's URI and uses its name as the caption; null clears the URI but keeps
        /// the caption.
        /// </summary>
        public DirectoryInfo DI {
            get {
                if(URI != null)
                {
                    string path = System.Web.HttpUtility.UrlDecode(URI.LocalPath, System.Text.Encoding.Latin1);
                    if (System.IO.Directory.Exists(path))
                    {
                        return new System.IO.DirectoryInfo(path);
                    }
                }

                    return null;
            }
            set {
                if(value== null)
                {
                    URI = null;   
                }
                else
                {
                    URI = new Uri(value.FullName);
                    Caption=value.Name;
                }
            }
        }


        protected override BreadCrumbNodeCollection CreateChildNodesCollection()
        {
            var list= base.CreateChildNodesCollection();
            return list;
        }
    }
}
