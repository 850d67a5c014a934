namespace Alvilia.Win.Nastenka
{
    public partial class NastenkaDesigner
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.DashboardWin.DashboardDesigner dashboardDesigner1;

        /// <summary>The dashboard control whose layout is designed (Nacti), saved back into it.</summary>
        public Alvilia.Aplikace.Forms.AXNastenkaControl Serialization { get; set; }

        /// <summary>
        /// The dashboard designer filling the window.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            dashboardDesigner1 = new DevExpress.DashboardWin.DashboardDesigner();
            SuspendLayout();
            dashboardDesigner1.Dock = System.Windows.Forms.DockStyle.Fill;
            dashboardDesigner1.Name = "dashboardDesigner1";
            Controls.Add(dashboardDesigner1);
            Name = "NastenkaDesigner";
            Text = "Návrh nástěnky";
            ClientSize = new System.Drawing.Size(1200, 800);
            ResumeLayout(false);
        }
    }
}
