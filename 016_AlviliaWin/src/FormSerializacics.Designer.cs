using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public class FormSerializacics : DevExpress.XtraEditors.XtraForm
    {
        private System.ComponentModel.IContainer components = null;
        private ContainerSerializaci containerSerializaci1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private ContainerSerializaci containerSerializaci2;
      
        public FormSerializacics()
        {
            InitializeComponent();

            containerSerializaci1.Grid.FocusedRowChanged += Grid_FocusedRowChanged;
            containerSerializaci2.Grid.FocusedRowChanged += Grid_FocusedRowChanged;
        }

        private void Grid_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {

            var grid = (DevExpress.XtraGrid.Views.Grid.GridView) sender;
            var zaz = grid.GetRow(e.FocusedRowHandle) as Torravio.Framework.AXViewRecord;
            if (zaz != null)
            {
                var trida = zaz.GetValue<string>("Trida");
                var varianta = zaz.GetValue<string>("Varianta");

                var con = containerSerializaci1;
                if (grid == containerSerializaci1.Grid)
                {
                    con = containerSerializaci2;
                }
                con.Trida = trida;
                con.Varianta = varianta;
            }
        }
        public void Nastav()
        {
            containerSerializaci1.Nastav(false);
            containerSerializaci2.Nastav(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.containerSerializaci1 = new ContainerSerializaci();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.containerSerializaci2 = new ContainerSerializaci();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // containerSerializaci1
            // 
            this.containerSerializaci1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.containerSerializaci1.Location = new System.Drawing.Point(0, 0);
            this.containerSerializaci1.Name = "containerSerializaci1";
            this.containerSerializaci1.Size = new System.Drawing.Size(380, 601);
            this.containerSerializaci1.TabIndex = 0;
            this.containerSerializaci1.Trida = null;
            this.containerSerializaci1.Varianta = null;
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.containerSerializaci1);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.containerSerializaci2);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(824, 601);
            this.splitContainerControl1.SplitterPosition = 380;
            this.splitContainerControl1.TabIndex = 2;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // containerSerializaci2
            // 
            this.containerSerializaci2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.containerSerializaci2.Location = new System.Drawing.Point(0, 0);
            this.containerSerializaci2.Name = "containerSerializaci2";
            this.containerSerializaci2.Size = new System.Drawing.Size(439, 601);
            this.containerSerializaci2.TabIndex = 1;
            this.containerSerializaci2.Trida = null;
            this.containerSerializaci2.Varianta = null;
            // 
            // FormSerializacics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(824, 601);
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "FormSerializacics";
            this.Text = "FormSerializacics";
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
