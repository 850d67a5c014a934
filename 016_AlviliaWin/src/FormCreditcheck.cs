/*
 * Shows a modal dialog with a credit-check status for one company. The company is resolved from
 * whatever record is assigned to Ico, loading it through the form's own data space when needed. On
 * load the dialog refreshes the company's check asynchronously and then shows the resulting number
 * as a coloured icon and label. The result is saved only when the number or the verification time
 * changed and the company was loaded by the form. The nested icon control paints itself from the
 * same number that NastavSemafor turns into text.
 */
using Torravio.Framework;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Alvilia.Win
{
	public class FormCreditcheck : AXDialogoveOkno
	{

		#region Atributy
		/// <summary>
		/// Record handed in by the caller; f is the company resolved from it.
		/// </summary>
		private IAXDataDescription ico;
		private Firma f;
		/// <summary>
		/// Data space owned by this form, used to load the company when Ico is not one itself;
		/// disposed with the form.
		/// </summary>
		private DatovyProstor p;
		#endregion

		#region Vlastnosti
		public IAXDataDescription Ico
		{
			get
			{
				return ico;
			}
			set
			{
				// Assigning the same record again does nothing, so no extra lookup and no UI
				// reset.
				if (ico == value)
				{
					return;
				}

				ico = value;

				f = ico as Firma;
				// A record that is not a company is loaded through p; a subject that is not a
				// company yields its linked company, which may still be null.
				if ((f == null) && (ico != null))
				{
					Subjekt subjekt = ico.GetDataObject(p) as Subjekt;

					f = subjekt as Firma ?? subjekt?.Firma;
				}

				// Only the header, loading state and size are set here; the actual check runs in
				// OnLoad, so Ico must be set before the form is shown.
				if (f != null)
				{
					NastavSubjekt();
					NastavNacitaniCreditChecku();
					NastavVelikost();
				}
			}
		}
		#endregion

		#region Konstruktory
		public FormCreditcheck()
		{
			InitializeComponent();

			p = new DatovyProstor();
		}

		#endregion

		#region Metody
		/// <summary>
		/// The method is async void, so every failure has to be caught inside it; the catch turns
		/// any error into the failed state instead of an unhandled exception.
		/// </summary>
		protected override async void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			NastavVelikost();

			if (f == null)
			{
				return;
			}

			NastavSubjekt();

			// Without a company ID nothing is queried; -1 gives the not-checked label.
			if (string.IsNullOrWhiteSpace(f.Ico))
			{
				NastavSemafor(-1);
				return;
			}

			try
			{
				SupervisorCore.ShowWaitWindow("Aktualizuji semafor kreditu ...");

				// Values before the refresh, compared afterwards to decide whether anything needs
				// saving.
				int cislo = f.CreditCheck;
				DateTime? posledniOvereni = f.CreditCheckPosledniOvereni;

				await BLAdresarCore.AktualizujCreditCheckAsync(f);

				NastavSemafor(f.CreditCheck);

				if (cislo != f.CreditCheck ||
					posledniOvereni != f.CreditCheckPosledniOvereni)
				{
					// A company assigned directly as Ico is not saved here; only a company loaded
					// into p is saved, and a failed save is rethrown so the catch below logs it.
					if (!ReferenceEquals(Ico, f) && !p.Save(true))
					{
						throw p.Exception;
					}
				}
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(new Exception("Načtení Creditchecku pro IČO " + f.Ico + " se nezdařilo.", ex), LogSeverityEnum.Normalni);
				NastavChybuCreditChecku();
			}
			finally
			{
				SupervisorCore.HideWaitForm();
			}
		}

		private void NastavSubjekt()
		{
			Text = "Creditcheck";

			labelSubjekt.Text = $"Odběratel: {f}";
		}

		private void NastavVelikost()
		{
			ClientSize = new Size(512, 240);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
		}

		/// <summary>
		/// Neutral state with the zero icon (three dots) while the refresh runs.
		/// </summary>
		private void NastavNacitaniCreditChecku()
		{
			creditCheckStatusIcon.Stav = 0;
			labelStav.Text = "Načítám...";
			labelStav.Appearance.ForeColor = Color.FromArgb(90, 99, 110);

			ZarovnejStavNaStred();
		}

		private void NastavChybuCreditChecku()
		{
			creditCheckStatusIcon.Stav = -1;
			labelStav.Text = "Načtení selhalo";
			labelStav.Appearance.ForeColor = Color.FromArgb(198, 40, 40);

			ZarovnejStavNaStred();
		}

		/// <summary>
		/// Maps the check number to label text and colour: 0 or less not checked, 1 no warning, 2
		/// possible risk, 4 not verified, 3 and anything above 2 other than 4 high risk.
		/// </summary>
		private void NastavSemafor(int cislo)
		{
			creditCheckStatusIcon.Stav = cislo;
			if (cislo <= 0)
			{
				labelStav.Text = "Nezkontrolováno";
				labelStav.Appearance.ForeColor = Color.FromArgb(90, 99, 110);
			}
			else if (cislo == 1)
			{
				labelStav.Text = "Bez upozornění";
				labelStav.Appearance.ForeColor = Color.FromArgb(35, 143, 62);
			}
			else if (cislo == 2)
			{
				labelStav.Text = "Možné riziko";
				labelStav.Appearance.ForeColor = Color.FromArgb(176, 106, 0);
			}
			else if (cislo == 4)
			{
				labelStav.Text = "Neověřeno";
				labelStav.Appearance.ForeColor = Color.FromArgb(90, 99, 110);
			}
			else
			{
				labelStav.Text = "Vysoké riziko";
				labelStav.Appearance.ForeColor = Color.FromArgb(198, 40, 40);
			}

			ZarovnejStavNaStred();
		}

		/// <summary>
		/// Centres icon plus label as one block horizontally and aligns the label to the icon's
		/// vertical middle. Example: icon 58 wide, text 200 wide gives 204 + 58 + 14 = 276, so the
		/// icon starts at (512 − 276) / 2 = 118 and the label at 190.
		/// </summary>
		private void ZarovnejStavNaStred()
		{
			Size velikostTextu = TextRenderer.MeasureText(labelStav.Text, labelStav.Appearance.Font);
			int sirkaTextu = velikostTextu.Width + 4;
			int sirkaBloku = creditCheckStatusIcon.Width + 14 + sirkaTextu;
			// Max keeps a block wider than the client area from starting at a negative x.
			int levyOkraj = Math.Max(0, (ClientSize.Width - sirkaBloku) / 2);

			creditCheckStatusIcon.Left = levyOkraj;
			labelStav.Left = creditCheckStatusIcon.Right + 14;
			labelStav.Width = sirkaTextu;

			int stred = creditCheckStatusIcon.Top + (creditCheckStatusIcon.Height / 2);
			labelStav.Top = stred - (labelStav.Height / 2);
		}

		#endregion

		#region UdalostiFormy
		private void hyperlinkLabelControl1_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
		{
			if (f != null)
			{
				// With a configured code, the full report link is opened with it; otherwise the
				// free link is opened with only the company ID.
				if (SupervisorKlasikCore.Nastaveni.CreditcheckCode != null)
				{
					SupervisorCore.OpenUrl("https://www.creditcheck.cz/CCLfull.aspx?cid=YOUR_CREDITCHECK_CID&ic=" + f.Ico + "&code=" + SupervisorKlasikCore.Nastaveni.CreditcheckCode);
				}
				else
				{
					SupervisorCore.OpenUrl("http://creditcheck.cz/CCLfree.aspx?ic=" + f.Ico);
				}
			}
		}

		private void hyperlinkLabelControl1_Click(object sender, EventArgs e)
		{
		}

		private void labelStav_Click(object sender, EventArgs e)
		{

		}
		#endregion

		#region Uvolnovani
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				p?.Dispose();
			}

			// The designer container is disposed after the data space, and only during explicit
			// disposal.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Designer
		private IContainer components = null;
		private Panel panelObsah;
		private HyperlinkLabelControl hyperlinkLabelControl1;
		private Panel panelOddelovac;
		private LabelControl labelStav;
		private CreditCheckStatusIcon creditCheckStatusIcon;
		private LabelControl labelSubjekt;

		/// <summary>
		/// Round badge drawn by hand; the number selects both the palette and the symbol.
		/// </summary>
		private class CreditCheckStatusIcon : Control
		{

			public int Stav
			{
				get
				{
					return stav;
				}
				set
				{
					if (stav == value)
					{
						return;
					}

					stav = value;
					Invalidate();
				}
			}
			/// <summary>
			/// Starts at 1, so before any assignment it paints the green tick.
			/// </summary>
			private int stav = 1;

			public CreditCheckStatusIcon()
			{
				DoubleBuffered = true;

				SetStyle(ControlStyles.AllPaintingInWmPaint
				       | ControlStyles.UserPaint
				       | ControlStyles.OptimizedDoubleBuffer
				       | ControlStyles.SupportsTransparentBackColor, true);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				// Drawing uses an 80×80 coordinate space scaled to the real size, so at 58×58
				// every coordinate is multiplied by 0.725.
				e.Graphics.ScaleTransform(Width / 80f, Height / 80f);

				Color barva = Color.FromArgb(35, 143, 62);
				Color pozadi = Color.FromArgb(224, 247, 230);
				Color okraj = Color.FromArgb(185, 233, 197);

				// Palette choice runs top to bottom: 0 or less and 4 grey, 2 amber, any other
				// value above 2 red, 1 keeps the green set above.
				if (stav <= 0)
				{
					barva = Color.FromArgb(90, 99, 110);
					pozadi = Color.FromArgb(241, 245, 249);
					okraj = Color.FromArgb(203, 213, 225);
				}
				else if (stav == 2)
				{
					barva = Color.FromArgb(176, 106, 0);
					pozadi = Color.FromArgb(255, 247, 214);
					okraj = Color.FromArgb(245, 209, 111);
				}
				else if (stav == 4)
				{
					barva = Color.FromArgb(90, 99, 110);
					pozadi = Color.FromArgb(241, 245, 249);
					okraj = Color.FromArgb(203, 213, 225);
				}
				else if (stav > 2)
				{
					barva = Color.FromArgb(198, 40, 40);
					pozadi = Color.FromArgb(255, 235, 235);
					okraj = Color.FromArgb(244, 175, 175);
				}

				Rectangle bublina = new Rectangle(4, 4, 71, 71);
				using (Brush pozadiBrush = new SolidBrush(pozadi))
				using (Pen okrajPen = new Pen(okraj, 1.0f))
				{
					e.Graphics.FillEllipse(pozadiBrush, bublina);
					e.Graphics.DrawEllipse(okrajPen, bublina);
				}

				using (Pen symbolPen = new Pen(barva, 6.0f))
				{
					symbolPen.StartCap = LineCap.Round;
					symbolPen.EndCap = LineCap.Round;

					// Symbol choice: 0 and 4 draw three dots, 1 a tick, 2 an exclamation mark. Any
					// other value draws a cross, so negative values get a grey cross.
					if ((stav == 0) || (stav == 4))
					{
						using (Brush symbolBrush = new SolidBrush(barva))
						{
							e.Graphics.FillEllipse(symbolBrush, 25, 37, 6, 6);
							e.Graphics.FillEllipse(symbolBrush, 37, 37, 6, 6);
							e.Graphics.FillEllipse(symbolBrush, 49, 37, 6, 6);
						}
					}
					else if (stav == 1)
					{
						e.Graphics.DrawLines(symbolPen,
							new Point[]
							{
								new Point(24, 42),
								new Point(34, 52),
								new Point(56, 30)
				            });
					}
					else if (stav == 2)
					{
						e.Graphics.DrawLine(symbolPen, 40, 22, 40, 46);
						e.Graphics.DrawLine(symbolPen, 40, 58, 40, 58);
					}
					else
					{
						e.Graphics.DrawLine(symbolPen, 28, 28, 52, 52);
						e.Graphics.DrawLine(symbolPen, 52, 28, 28, 52);
					}

				}
			}

		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCreditcheck));
			this.panelObsah = new System.Windows.Forms.Panel();
			this.hyperlinkLabelControl1 = new DevExpress.XtraEditors.HyperlinkLabelControl();
			this.panelOddelovac = new System.Windows.Forms.Panel();
			this.labelStav = new DevExpress.XtraEditors.LabelControl();
			this.creditCheckStatusIcon = new CreditCheckStatusIcon();
			this.labelSubjekt = new DevExpress.XtraEditors.LabelControl();
			this.panelObsah.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelObsah
			// 
			this.panelObsah.BackColor = System.Drawing.Color.White;
			this.panelObsah.Controls.Add(this.hyperlinkLabelControl1);
			this.panelObsah.Controls.Add(this.panelOddelovac);
			this.panelObsah.Controls.Add(this.labelStav);
			this.panelObsah.Controls.Add(this.creditCheckStatusIcon);
			this.panelObsah.Controls.Add(this.labelSubjekt);
			this.panelObsah.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelObsah.Location = new System.Drawing.Point(0, 0);
			this.panelObsah.Name = "panelObsah";
			this.panelObsah.Size = new System.Drawing.Size(512, 240);
			this.panelObsah.TabIndex = 0;
			// 
			// hyperlinkLabelControl1
			// 
			this.hyperlinkLabelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hyperlinkLabelControl1.Appearance.Options.UseFont = true;
			this.hyperlinkLabelControl1.Appearance.Options.UseTextOptions = true;
			this.hyperlinkLabelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.hyperlinkLabelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.hyperlinkLabelControl1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.hyperlinkLabelControl1.Location = new System.Drawing.Point(51, 187);
			this.hyperlinkLabelControl1.Name = "hyperlinkLabelControl1";
			this.hyperlinkLabelControl1.Size = new System.Drawing.Size(410, 22);
			this.hyperlinkLabelControl1.TabIndex = 5;
			this.hyperlinkLabelControl1.Text = "Zobrazit detail na creditcheck.cz";
			this.hyperlinkLabelControl1.HyperlinkClick += new HyperlinkClickEventHandler(this.hyperlinkLabelControl1_HyperlinkClick);
			this.hyperlinkLabelControl1.Click += new System.EventHandler(this.hyperlinkLabelControl1_Click);
			// 
			// panelOddelovac
			// 
			this.panelOddelovac.BackColor = System.Drawing.Color.FromArgb(226, 232, 240);
			this.panelOddelovac.Location = new System.Drawing.Point(70, 166);
			this.panelOddelovac.Name = "panelOddelovac";
			this.panelOddelovac.Size = new System.Drawing.Size(372, 1);
			this.panelOddelovac.TabIndex = 4;
			// 
			// labelStav
			// 
			this.labelStav.Appearance.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
			this.labelStav.Appearance.ForeColor = System.Drawing.Color.FromArgb(46, 125, 50);
			this.labelStav.Appearance.Options.UseFont = true;
			this.labelStav.Appearance.Options.UseForeColor = true;
			this.labelStav.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelStav.Location = new System.Drawing.Point(172, 94);
			this.labelStav.Name = "labelStav";
			this.labelStav.Size = new System.Drawing.Size(234, 47);
			this.labelStav.TabIndex = 3;
			this.labelStav.Text = "Bez upozornění";
			// 
			// creditCheckStatusIcon
			// 
			this.creditCheckStatusIcon.BackColor = System.Drawing.Color.Transparent;
			this.creditCheckStatusIcon.Location = new System.Drawing.Point(100, 91);
			this.creditCheckStatusIcon.Name = "creditCheckStatusIcon";
			this.creditCheckStatusIcon.Size = new System.Drawing.Size(58, 58);
			this.creditCheckStatusIcon.TabIndex = 2;
			// 
			// labelSubjekt
			// 
			this.labelSubjekt.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.labelSubjekt.Appearance.ForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
			this.labelSubjekt.Appearance.Options.UseFont = true;
			this.labelSubjekt.Appearance.Options.UseForeColor = true;
			this.labelSubjekt.Appearance.Options.UseTextOptions = true;
			this.labelSubjekt.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelSubjekt.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.labelSubjekt.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.labelSubjekt.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelSubjekt.Location = new System.Drawing.Point(38, 42);
			this.labelSubjekt.Name = "labelSubjekt";
			this.labelSubjekt.Size = new System.Drawing.Size(436, 35);
			this.labelSubjekt.TabIndex = 1;
			this.labelSubjekt.Text = "Odběratel:";
			// 
			// FormCreditcheck
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(512, 240);
			this.Controls.Add(this.panelObsah);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("FormCreditcheck.IconOptions.Icon")));
			this.IconOptions.ShowIcon = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCreditcheck";
			this.ShowInTaskbar = false;
			this.Text = "Creditcheck";
			this.panelObsah.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
