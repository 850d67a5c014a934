namespace Torravio.Win.reports
{
    partial class AXDayReport
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraScheduler.Reporting.DayViewTimeCells dayViewTimeCells1;
        private DevExpress.XtraScheduler.Reporting.HorizontalDateHeaders horizontalDateHeaders1;
        private DevExpress.XtraScheduler.Reporting.ReportDayView reportDayView1;
        private DevExpress.XtraScheduler.Reporting.CalendarControl calendarControl1;
        private DevExpress.XtraReports.UI.DetailBand Detail;

        private void DayViewTimeCells1_CustomDrawAppointmentBackground(object sender, DevExpress.XtraScheduler.CustomDrawObjectEventArgs e)
        {
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            dayViewTimeCells1 = new DevExpress.XtraScheduler.Reporting.DayViewTimeCells();
            horizontalDateHeaders1 = new DevExpress.XtraScheduler.Reporting.HorizontalDateHeaders();
            reportDayView1 = new DevExpress.XtraScheduler.Reporting.ReportDayView();
            calendarControl1 = new DevExpress.XtraScheduler.Reporting.CalendarControl();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            formatTimeIntervalInfo1 = new DevExpress.XtraScheduler.Reporting.FormatTimeIntervalInfo();
            dayViewTimeRuler1 = new DevExpress.XtraScheduler.Reporting.DayViewTimeRuler();
            topMarginBand1 = new DevExpress.XtraReports.UI.TopMarginBand();
            bottomMarginBand1 = new DevExpress.XtraReports.UI.BottomMarginBand();
            ((System.ComponentModel.ISupportInitialize)reportDayView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // dayViewTimeCells1
            // 
            dayViewTimeCells1.BorderWidth = 1F;
            dayViewTimeCells1.Dpi = 254F;
            dayViewTimeCells1.HorizontalHeaders = horizontalDateHeaders1;
            dayViewTimeCells1.LocationFloat = new DevExpress.Utils.PointFloat(127F, 449.0509F);
            dayViewTimeCells1.Name = "dayViewTimeCells1";
            dayViewTimeCells1.PrintColorSchemas.Appointment = DevExpress.XtraScheduler.Reporting.PrintColorSchema.FullColor;
            dayViewTimeCells1.ShowWorkTimeOnly = true;
            dayViewTimeCells1.SizeF = new System.Drawing.SizeF(1770F, 2247.16F);
            dayViewTimeCells1.StatusLineWidth = 3;
            dayViewTimeCells1.View = reportDayView1;
            dayViewTimeCells1.VisibleTimeSnapMode = false;
            dayViewTimeCells1.CustomDrawAppointmentBackground += DayViewTimeCells1_CustomDrawAppointmentBackground;
            // 
            // horizontalDateHeaders1
            // 
            horizontalDateHeaders1.Dpi = 254F;
            horizontalDateHeaders1.LocationFloat = new DevExpress.Utils.PointFloat(127F, 398.78F);
            horizontalDateHeaders1.Name = "horizontalDateHeaders1";
            horizontalDateHeaders1.SizeF = new System.Drawing.SizeF(1773F, 50.27087F);
            horizontalDateHeaders1.View = reportDayView1;
            // 
            // reportDayView1
            // 
            reportDayView1.Appearance.AllDayArea.Font = new System.Drawing.Font("Arial Narrow", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            reportDayView1.Appearance.AllDayArea.Options.UseFont = true;
            reportDayView1.Appearance.Appointment.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            reportDayView1.Appearance.Appointment.Options.UseFont = true;
            reportDayView1.GroupType = DevExpress.XtraScheduler.SchedulerGroupType.None;
            reportDayView1.VisibleDayCount = 5;
            // 
            // calendarControl1
            // 
            calendarControl1.Dpi = 254F;
            calendarControl1.LocationFloat = new DevExpress.Utils.PointFloat(1379.583F, 25.00001F);
            calendarControl1.Name = "calendarControl1";
            calendarControl1.SizeF = new System.Drawing.SizeF(495.417F, 347.4508F);
            calendarControl1.TimeCells = dayViewTimeCells1;
            calendarControl1.View = reportDayView1;
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { formatTimeIntervalInfo1, calendarControl1, dayViewTimeCells1, horizontalDateHeaders1, dayViewTimeRuler1 });
            Detail.Dpi = 254F;
            Detail.HeightF = 2700F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0F, 0F, 0F, 0F, 254F);
            Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // formatTimeIntervalInfo1
            // 
            formatTimeIntervalInfo1.Dpi = 254F;
            formatTimeIntervalInfo1.LocationFloat = new DevExpress.Utils.PointFloat(25F, 25.00001F);
            formatTimeIntervalInfo1.Name = "formatTimeIntervalInfo1";
            formatTimeIntervalInfo1.SizeF = new System.Drawing.SizeF(635F, 127F);
            formatTimeIntervalInfo1.TimeCells = dayViewTimeCells1;
            // 
            // dayViewTimeRuler1
            // 
            dayViewTimeRuler1.Corners.Top = 50;
            dayViewTimeRuler1.Dpi = 254F;
            dayViewTimeRuler1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 398.78F);
            dayViewTimeRuler1.Name = "dayViewTimeRuler1";
            dayViewTimeRuler1.SizeF = new System.Drawing.SizeF(127F, 2297.43F);
            dayViewTimeRuler1.TimeCells = dayViewTimeCells1;
            dayViewTimeRuler1.View = reportDayView1;
            // 
            // topMarginBand1
            // 
            topMarginBand1.Dpi = 254F;
            topMarginBand1.HeightF = 50F;
            topMarginBand1.Name = "topMarginBand1";
            // 
            // bottomMarginBand1
            // 
            bottomMarginBand1.Dpi = 254F;
            bottomMarginBand1.HeightF = 50F;
            bottomMarginBand1.Name = "bottomMarginBand1";
            // 
            // AXDayReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, topMarginBand1, bottomMarginBand1 });
            Dpi = 254F;
            Font = new System.Drawing.Font("Arial Narrow", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            Margins = new System.Drawing.Printing.Margins(100, 100, 50, 50);
            PageHeight = 2970;
            PageWidth = 2100;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            PrintColorSchema = DevExpress.XtraScheduler.Reporting.PrintColorSchema.GrayScale;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 31.75F;
            Version = "16.1";
            Views.AddRange(new DevExpress.XtraScheduler.Reporting.ReportViewBase[] { reportDayView1 });
            ((System.ComponentModel.ISupportInitialize)reportDayView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion
        private DevExpress.XtraScheduler.Reporting.DayViewTimeRuler dayViewTimeRuler1;
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraScheduler.Reporting.FormatTimeIntervalInfo formatTimeIntervalInfo1;
    }
}
