/*
 * Shows the users whose role belongs to the current Form1.Stredisko as toggle buttons in a
 * DevExpress table layout. NactiUzivatele rebuilds the table as 2 rows by 4 columns and fills
 * cells row by row with up to eight users; dejtextuzivatelu joins the checked buttons' texts with
 * "+". The data space is reached through the parent form, so the control must sit on a Form1
 * before users are loaded.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows.Forms;

[SupportedOSPlatform("windows")]
public class Uzivatele : XtraUserControl
{
    private System.ComponentModel.IContainer components;
    private LayoutControl layoutControl1;
    private LayoutControlGroup grid;

    public Uzivatele()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Null when the control is not hosted in a Form1, in which case DatovyProstor throws
    /// NullReferenceException.
    /// </summary>
    private Form1 UI => this.ParentForm as Form1;

    private Alvilia.Aplikace.DatovyProstor DatovyProstor => this.UI.DatovyProstorZL;

    public void DefineKeyboardDimensions(int rowCount, int columnCount)
    {
        this.layoutControl1.BeginUpdate();

        // Clearing the items first makes each reload replace the previous buttons rather than add
        // to them.
        this.layoutControl1.Clear();

        this.grid.OptionsTableLayoutGroup.ColumnDefinitions.Clear();
        this.grid.OptionsTableLayoutGroup.RowDefinitions.Clear();

        for (var cx = 0; cx < columnCount; cx++)
        {
            var column = this.grid.OptionsTableLayoutGroup.AddColumn();
            column.SizeType = SizeType.Percent;
            // Integer division sets the percentage, e.g. 4 columns get 25 each and 3 columns get
            // 33; with 0 columns the loop does not run, so no division happens.
            column.Width = 100 / columnCount;
        }

        for (var rx = 0; rx < rowCount; rx++)
        {
            var row = this.grid.OptionsTableLayoutGroup.AddRow();
            row.SizeType = SizeType.Percent;
            row.Height = 100 / rowCount;
        }

        this.layoutControl1.EndUpdate();
    }

    public void NactiUzivatele()
    {
        DefineKeyboardDimensions(2, 4);

        var uzivatele = this.DatovyProstor.Query<Alvilia.Aplikace.Uzivatel>()
            .Where(x => x.Role.Stredisko.Oid == Form1.Stredisko.Oid)
            .Select(x => new { oid = x.Oid, nazev = x.Name })
            .ToArray();

        var uzivatelIndex = 0;

        // The loop bounds must match the dimensions passed to DefineKeyboardDimensions above.
        for (var rx = 0; rx < 2; rx++)
        {
            for (var cx = 0; cx < 4; cx++)
            {
                // Users beyond the eighth get no button, and cells after the last user stay empty.
                if (uzivatelIndex < uzivatele.Length)
                {
                    var but = new CheckButton
                    {
                        Name = "key_" + rx.ToString() + "_" + cx.ToString(),
                        AllowFocus = false,
                        Tag = uzivatele[uzivatelIndex].oid,
                        Text = uzivatele[uzivatelIndex].nazev
                    };

                    var item = this.layoutControl1.AddItem(string.Empty, but);
                    item.OptionsTableLayoutItem.RowIndex = rx;
                    item.OptionsTableLayoutItem.RowSpan = 1;
                    item.OptionsTableLayoutItem.ColumnIndex = cx;
                    item.OptionsTableLayoutItem.ColumnSpan = 1;
                    item.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
                    item.SizeConstraintsType = SizeConstraintsType.SupportHorzAlignment;
                    item.MaxSize = new Size(0, 0);
                    item.TrimClientAreaToControl = false;
                    item.ControlAlignment = ContentAlignment.MiddleCenter;
                    item.TextVisible = false;

                    uzivatelIndex++;
                }
            }
        }
    }

    public string dejtextuzivatelu()
    {
        // Aggregate without a seed throws InvalidOperationException when no button is checked; two
        // checked users "A" and "B" give "A+B", in control order.
        return this.layoutControl1.Controls.Cast<Control>()
            .Where(x => x is CheckButton && ((CheckButton)x).Checked)
            .Select(x => ((CheckButton)x).Text)
            .Aggregate((x, y) => x + "+" + y);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Sets up a fixed 800×256 control with a 2×2 percent table, which DefineKeyboardDimensions
    /// replaces when users are loaded.
    /// </summary>
    private void InitializeComponent()
    {
        var columnDefinition1 = new ColumnDefinition();
        var columnDefinition2 = new ColumnDefinition();
        var rowDefinition1 = new RowDefinition();
        var rowDefinition2 = new RowDefinition();
        this.layoutControl1 = new LayoutControl();
        this.grid = new LayoutControlGroup();
        ((System.ComponentModel.ISupportInitialize)this.layoutControl1).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
        this.SuspendLayout();

        this.layoutControl1.Dock = DockStyle.Fill;
        this.layoutControl1.Location = new Point(0, 0);
        this.layoutControl1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
        this.layoutControl1.Name = "layoutControl1";
        this.layoutControl1.Root = this.grid;
        this.layoutControl1.Size = new Size(800, 256);
        this.layoutControl1.TabIndex = 0;
        this.layoutControl1.Text = "layoutControl1";

        this.grid.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        this.grid.GroupBordersVisible = false;
        this.grid.LayoutMode = LayoutMode.Table;
        this.grid.Location = new Point(0, 0);
        this.grid.Name = "keyboardlayout";
        columnDefinition1.SizeType = SizeType.Percent;
        columnDefinition1.Width = 50D;
        columnDefinition2.SizeType = SizeType.Percent;
        columnDefinition2.Width = 50D;
        this.grid.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new ColumnDefinition[] { columnDefinition1, columnDefinition2 });
        rowDefinition1.Height = 50D;
        rowDefinition1.SizeType = SizeType.Percent;
        rowDefinition2.Height = 50D;
        rowDefinition2.SizeType = SizeType.Percent;
        this.grid.OptionsTableLayoutGroup.RowDefinitions.AddRange(new RowDefinition[] { rowDefinition1, rowDefinition2 });
        this.grid.Size = new Size(800, 256);
        this.grid.TextVisible = false;

        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.Controls.Add(this.layoutControl1);
        this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
        this.MaximumSize = new Size(800, 256);
        this.MinimumSize = new Size(800, 256);
        this.Name = "Uzivatele";
        this.Size = new Size(800, 256);
        ((System.ComponentModel.ISupportInitialize)this.layoutControl1).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
        this.ResumeLayout(false);
    }
}
