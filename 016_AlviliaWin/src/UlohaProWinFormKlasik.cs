/*
 * Opens a classic WinForms window for a task. ShowForm optionally reuses an open window of the
 * same exact type, restoring a minimized one as maximized. Otherwise it builds the window through
 * CreateForm and shows it modally or modelessly depending on JeDialogoveOkno.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using System;
using System.Windows.Forms;

namespace Alvilia.Win;

public abstract class UlohaProWinFormKlasik : Uloha
{
	protected Type formType;

	protected UlohaProWinFormKlasik(Type formType) {
		this.formType = formType;
	}

	public virtual bool JeDialogoveOkno
	{
		get {
			return false;
		}
	}

	public virtual bool JenJednoOtevreneOkno
	{
		get
		{
			return false;
		}
	}

	internal void ShowForm(params object[] args) {
		if (JenJednoOtevreneOkno)
		{
			foreach (Form f in Application.OpenForms)
			{
				// Exact type equality, so an open instance of a subclass does not count as already
				// open.
				if (f.GetType() == formType)
				{
					if (f.WindowState == FormWindowState.Minimized)
						f.WindowState = FormWindowState.Maximized;
					f.Activate();
					return;
				}
			}
		}
		Form form = CreateForm( args);
		if (form != null)
			{
			if (JeDialogoveOkno)
				{ form.ShowDialog(); }
			else
				{ form.Show(); }
		}
	}

	protected virtual Form CreateForm(object[] args) {
		// Uses the parameterless constructor and ignores args; a type that is not a Form gives
		// null, and ShowForm then shows nothing.
		return Activator.CreateInstance(formType) as Form;
	}
}

/// <summary>
/// Task that opens a window of type TForm.
/// </summary>
public abstract class UlohaProWinFormKlasik<TForm> : UlohaProWinFormKlasik where TForm : Form
{
	protected UlohaProWinFormKlasik() : base(typeof(TForm)) {
	}
}
