/*
 * Behaviour for PozadavekNaJizdu data that names PlanJizd as the type that can be filled in or
 * created for it, controls the jumps to and from data, and narrows lookup lists per member. The
 * lookup filters depend on the plan date, the request's Zakazka and the other rides in the same
 * plan. A FormKniha button copies the daily ride tasks to the next working day.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(PozadavekNaJizdu))]
	public class ChovaniPozadavkuNaJizdu : ChovaniDatVAplikaci
	{
    public override bool OdskocitDoOpravy(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
    {
      // A member whose path contains Stroj never jumps to editing, and every other member is left
      // to the base.
      if (jakodClen?.Contains("Stroj")==true) return false;
      return base.OdskocitDoOpravy(data, jakodClen, dat, zPrvku);
    }

    public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
    {
      return typeof(PlanJizd);
    }

    public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
    {
      return [typeof(PlanJizd)];
    }

    public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
    {
      // Jumping from a Kontakt member opens the first VykazPrace of the plan date in which the
      // contact is the employee's person or the subcontractor's subject. If no report is found,
      // the Oid is 0 and nothing opens.
      if (jakodClen?.Contains("Kontakt")==true && dat?.DataType==typeof(PozadavekNaJizdu))
      {
        using (Session s = SupervisorCore.GetSession())
        {
          int predak = dat.GetValue("Kontakt.Oid", 0);
          DateTime datum = dat.GetValue("Plan.Datum", new DateTime()).Date;
          if (predak>0)
          {
            int earnItemOid = s.Query<VykazPrace>().Where(x => x.Datum==datum && (x.Zamestnanec.Osoba.Oid==predak || x.Subdodavatel.Subjekt.Oid==predak)).Select(x => x.Oid).FirstOrDefault();
            if (earnItemOid>0) ChovaniAplikace.OpravData(typeof(VykazPrace), earnItemOid);
          }
        }
      }
      else
      {
        base.OdskocZDat(data, jakodClen, dat, zPrvku);
      }
    }

    public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			base.NastavHledacek(info, zPrvku, jakoClen, data);
			PozadavekNaJizdu jizda = data as PozadavekNaJizdu;
			if (jizda!=null)
			{
				// předmět PlánJízd.jízdy.VýkazPráce může být jen takový, jehož datum se rovná datu požadované jízdy.
				if (jakoClen=="VykazPrace") info.Criteria = new BinaryOperator("Datum", jizda.Plan.Datum.Date);
				if (jakoClen=="Kontakt")
				{
					info.NazevZobrazovanehoSloupce = "ThisString";

					DateTime datum= jizda.Plan.Datum.Date;
					// A plan date in the future is moved back to today, so a plan for tomorrow
					// offers the contacts from today's reports.
					if (datum>DateTime.Today) datum = DateTime.Today;

					int zakazkaOid = jizda.Zakazka?.Oid ?? 0;
					var q = zPrvku.Form.DataSpace.Query<VykazPrace>().Where(x => x.Zakazka.Oid == zakazkaOid && x.Datum==datum);
					// Each report gives its employee's person key and its subcontractor's subject
					// key. Zero keys are skipped and duplicates removed, so the rows (5,0) and
					// (5,7) give 5 and 7.
					var ay = q.Select(x => new { z=x.Zamestnanec.Osoba.Oid, s=x.Subdodavatel.Subjekt.Oid }).ToArray();
					List <int> oids = new List<int>();
					foreach (var item in ay)
					{
						if (item.z>0) oids.Add(item.z);
						if (item.s>0) oids.Add(item.s);
					}
					info.Criteria = new InOperator("Oid", oids.Distinct());
				}
				if (jakoClen=="Naklad")
				{
					info.NazevZobrazovanehoSloupce = "Nazev";
					info.Criteria = new BinaryOperator("MS.Kod", "6"); // dopravné
				}
				if (jakoClen=="Zakazka")
				{
					info.Criteria = new BinaryOperator("Stav.JeUkoncena", false);
				}
				if (jakoClen=="Ridic")
				{
					int[] a = [];
					// Drivers are offered only while this request has no driver, taken from plan
					// rides that have a driver but no machine. Otherwise 0=1 leaves the list
					// empty.
					if (jizda.Ridic==null)
					{
            a = jizda.Plan.Jizdy.Where(x => x.Stroj==null && x.Ridic!=null).Select(x => x.Ridic.Oid).ToArray();
					}
					if (a.Any()) info.Criteria = new InOperator("Oid", a);
					else info.Criteria = CriteriaOperator.Parse("0=1");
				}
				if (jakoClen=="Stroj")
				{
					int[] a = [];
					// This mirrors the driver rule: machines come from rides without a driver, and
					// are offered only while this request has no machine.
					if (jizda.Stroj==null)
					{
            a = jizda.Plan.Jizdy.Where(x => x.Stroj!=null && x.Ridic==null).Select(x => x.Stroj.Oid).ToArray();
          }
					if (a.Any()) info.Criteria = new InOperator("Oid", a);
					else info.Criteria = CriteriaOperator.Parse("0=1");
				}
			}
		}

    public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
    {
      List<AXMenuItem> ret = base.DejMenuAkci(proPrvek);
      if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha)
      {
        AXMenuButton tb = new AXMenuButton(proPrvek.Form);
        tb.Caption = "Vygeneruj příští denní úkoly";
        tb.Clicked += Tlacitko_Clicked;
        tb.Enabled = true;
        tb.ImageName = "Action";
        ret.Add(tb);
      }
      return ret;
    }

    /// <summary>
    /// Calls the copy directly, with no wait window and no catch, so an exception goes on to the
    /// caller.
    /// </summary>
    private void Tlacitko_Clicked(object sender, EventArgs e)
    {
      PlanJizd.ZkopirujDenniUkolyJizdPoNasledujiciPracDen();
    }
  }
}
