/*
 * Adds contact actions: a context-menu button for the focused row in column views, and a jump from
 * data when a member is named. Both routes end in odskoc, which opens a map for postal addresses,
 * an email for electronic addresses or a browser for web pages. The category lookup of a contact
 * is narrowed to its own contact type.
 */
using System.Collections.Generic;

using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
	[AXProxy(
		typeof(KontakBase),
		typeof(Telefon),
		typeof(WebovaStranka)
		)]
	public class ChovaniKontaktu : ChovaniDatVAplikaci
	{
		/// <summary>
		/// Menu buttons built in DejMenuAkci carry their target object in Data; other senders are
		/// ignored.
		/// </summary>
		void button_Clicked(object sender, System.EventArgs e)
		{
			if (sender is AXMenuItem item)
			{
				odskoc(item.Data);
			}
		}

		void odskoc(object data)
		{
			if (data is PostovniAdresa postovni)
			{
				// Addresses with no country or a domestic one open in Mapy, foreign ones in
				// GoogleMaps.
				SupervisorCore.OpenOnWebMap(
					postovni.ToStringHelper(true),
					postovni.Zeme == null || postovni.Zeme.JeTuzemsko
					? SupervisorCore.MapProviderEnum.Mapy
					: SupervisorCore.MapProviderEnum.GoogleMaps);
			}
			if (data is ElektronickaAdresa elektronicka)
			{
				elektronicka.PosliEmail(null, null);
				return;
			}
			if (data is WebovaStranka web)
			{
				SupervisorCore.OpenUrl(web.Www);
				return;
			}
			return;
		}

		public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
		{
			// With a member name, the data description is routed to odskoc instead of the base
			// handling.
			if (jakodClen != null)
			{
				odskoc(dat);
				return;
			}
			base.OdskocZDat(data, jakodClen, dat, zPrvku);
		}

		public override IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
		{
			return base.DejTypyDatZalozitelnych(zPrvku);
		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var list = base.DejMenuAkci(proPrvek);
			if (proPrvek is AXColumnsView columns)
			{
				var focusedDataObject = columns.GetFocusedDataObject();
				AXMenuButton item = new AXMenuButton(proPrvek.Form, null);
				if (focusedDataObject is PostovniAdresa)
				{
					item.Caption = "Zobrazit na mapě";
				}
				if (focusedDataObject is WebovaStranka)
				{
					item.Caption = "Zobrazit v prohlížeči";
				}
				if (focusedDataObject is ElektronickaAdresa)
				{
					item.Caption = "Poslat email";
				}
				item.Data = focusedDataObject;
				item.Clicked += button_Clicked;
				item.Enabled = true;
				list.Add(item);
			}
			return list;
		}

		public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
		{
			if (jakoClen == nameof(KontakBase.Kategorie))
			{
				if (data is KontakBase k)
				{
					// A checkbox lookup, saved on each change, that offers only categories whose
					// TypKontaktu Oid matches this contact's DataInfo.Oid.
					return new ZaskrtavaciHledacekInfo<KategorieKontaktu, KontakBase>(proPrvek, null)
					{
						SaveAfterChanged = true,
						Criteria = new DevExpress.Data.Filtering.BinaryOperator(
							nameof(KategorieKontaktu.TypKontaktu) + ".Oid",
							k.DataInfo.Oid)
					};
				}
				return null;
			}
			return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
		}
	}
}
