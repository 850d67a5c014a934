/*
 * Holds two rules for document folders. When a new folder is saved, it is made public and the
 * logged-in user is linked to it as owner. When a user link is marked as owner, every other link
 * of that folder loses ownership and the owner is given edit rights, so a folder keeps at most one
 * owner link.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Alvilia.Komunikace;


namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Slozka))]
	public class ValidaceSlozek : AXDataRule<Slozka>
	{
		public ValidaceSlozek(AXSpace dataSpace)
			: base(dataSpace)
		{

		}

		public override void OnChanged(Slozka data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// Runs on save, not on creation, so the owner link is created in the same session as
			// the folder that was just stored.
			if (e.Reason == IAXObjectChangedReasonEnum.DocumentSaved)
			{
				if (data.IsNew)
				{
					// hlavni sloska je verejna
					data.Soukromy = false;

					// vytvorit vazbu na aktualniho uzivatele
					var uzivatel = new UzivatelSlozky(data.Session);
					uzivatel.SouborSlozka = data;
					// The logged-in user is looked up through the folder's own session, so the
					// link and the user live in one session.
					uzivatel.Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(data.Session);
					uzivatel.JeMajitel = true;
				}
			}
		}
	}

	[AXProxy(typeof(UzivatelSlozky))]
	public class ValidaceUzivateluSlozek : AXDataRule<UzivatelSlozky>
	{
		public ValidaceUzivateluSlozek(AXSpace dataSpace)
			: base(dataSpace)
		{

		}

		public override void OnChanged(UzivatelSlozky data, IAXObjectChangedEventArgs e)
		{
			// pokud je zvolen majitel, odstranit atribut ostatnim
			if (e.PropertyName == "JeMajitel")
			{
				if (data.JeMajitel && data.SouborSlozka != null)
				{
					// The current link is skipped, so it stays the only owner. Clearing JeMajitel
					// on the others does not reach this branch again, because it only acts when
					// the flag becomes true.
					foreach (var item in data.SouborSlozka.Uzivatele.Where(x => x != data))
					{
						item.JeMajitel = false;
					}

					// majiteli v kazdem pripade prirazuji atribut zapisu
					data.PravoEditace = true;
				}
			}

			base.OnChanged(data, e);
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				// Builds on the base list and adds Uzivatel and JeMajitel to it.
				var props = base.PropertiesToValidate;
				props.Add("Uzivatel");
				props.Add("JeMajitel");
				return props;
			}
		}
	}


}
