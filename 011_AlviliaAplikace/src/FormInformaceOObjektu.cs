/*
 * A card over AXGUID records that adds two buttons for saving the focused record's Objekt as a
 * template. Both click handlers forward to UlozJakoSablonu on that Objekt and differ only in the
 * flag they pass.
 */
using System;
using System.Xml.XPath;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Diagnostics.CodeAnalysis;

using DevExpress.Xpo;

using SortProperty = DevExpress.Xpo.SortProperty;
using SortingDirection = DevExpress.Xpo.DB.SortingDirection;

using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>Karta - informace o objektu</summary>
    [SuppressMessage("ReSharper", "EmptyEmbeddedStatement")]
    public class FormInformaceOObjektu : FormKarta<AXGUID>
    {

        public FormInformaceOObjektu(AXFormTask task)
            : base(task)
        {
           
        }

		protected override void Init()
		{
			// base.Init runs first so the card's own fields exist before the two buttons are
			// added.
			base.Init();

			// The plain button calls UlozJakoSablonu with false, the company button with true.
			AXButtonDataField tlsablona = new AXButtonDataField(this, "tlsablona");
			tlsablona.Caption = "Ulož jako šablonu";
			tlsablona.Clicked += this.HandleButton1Clicked;
			Add(tlsablona);

			AXButtonDataField tlsablonapodnik = new AXButtonDataField(this, "tlsablonapodnik");
            tlsablonapodnik.Caption = "Ulož jako šablonu podnikovou";
            tlsablonapodnik.Clicked += this.HandleButtonPodnikClicked;
			Add(tlsablonapodnik);
		}

		private void HandleButtonPodnikClicked(object sender, EventArgs e)
		{
			// With no focused record there is no object to save, so the click does nothing.
			if(this.FocusedDataObject != null)
			{
				this.FocusedDataObject?.Objekt.UlozJakoSablonu(true);
			}
		}

		private void HandleButton1Clicked(object sender, EventArgs e)
		{
			if (this.FocusedDataObject != null)
			{
				this.FocusedDataObject?.Objekt.UlozJakoSablonu(false);
			}
		}
	}
}
