using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Win;
using Alvilia.Aplikace;

namespace Alvilia.Win;

public class WinFormKlasik : XtraForm
{
	private IContainer components;
	private DatovyProstor _DatovyProstor;

	public WinFormKlasik() {
		InitializeComponent();
	}

	protected override void OnLoad(System.EventArgs e) {
		// Only ownerless CenterScreen forms are recentred, before base OnLoad so Load handlers see
		// the final position.
		if (StartPosition == FormStartPosition.CenterScreen && Owner == null) {
			SupervisorKlasikWin.CenterOnOwnerScreen(this);
		}
		base.OnLoad(e);
	}

	/// <summary>
	/// Created on first read and owned by the form, which disposes it.
	/// </summary>
	public DatovyProstor DatovyProstor {
		get {
			if (_DatovyProstor == null)
				_DatovyProstor = new DatovyProstor<UzaverkaZasob>(null, true);
			return _DatovyProstor;
		}
	}
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing) {
		if (disposing) {
			_DatovyProstor?.Dispose();
		}
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		this.SuspendLayout();
		// 
		// WinFormKlasik
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		AutoScaleMode = AutoScaleMode.Dpi;
		this.ClientSize = new System.Drawing.Size(519, 309);
		this.Name = "WinFormKlasik";
		this.Text = "WinFormKlasik";
		this.ResumeLayout(false);
	}

	#endregion
}
