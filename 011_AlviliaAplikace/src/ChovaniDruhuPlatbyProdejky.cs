/*
 * Two behaviour classes, each bound by AXProxy to a data type, adjust lookup filters and
 * field-to-field navigation for those types. For DruhPlatbyProdejky, the lookups for two series
 * members are limited to series of one document type. For FakturaDosla, KamSkocit sets the focus
 * order across the invoice's fields, and NastavHledacek filters the supplier, bank account and
 * workflow lookups. A lookup handler copies the chosen bank account's details into the account
 * object the control already holds. Cases that are not handled here fall through to the base
 * class.
 */
using Torravio.Framework;

using Torravio.Framework.Application;
using Torravio.Framework;
using Torravio.Framework.Core;
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraReports;
using System.Linq.Expressions;
using Torravio.Graphics;
using Alvilia.Aplikace;
namespace Alvilia.Aplikace
{
[AXProxy(typeof(DruhPlatbyProdejky))]
    internal class ChovaniDruhuPlatbyProdejky : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
			// Both branches filter the series by TypDokladu.Oid. The key comes from
			// SupervisorKlasikCore.DejKlicDataInfa for DodaciList here, and for PokladniDoklad in
			// the next branch.
			if (jakoClen=="RadaProdejek")
			{
				Int32 oidDate = SupervisorKlasikCore.DejKlicDataInfa(typeof(DodaciList));
				info.Criteria = new BinaryOperator("TypDokladu.Oid", oidDate, BinaryOperatorType.Equal);
			}
			if (jakoClen=="RadaPokladny")
			{
				Int32 oidDate = SupervisorKlasikCore.DejKlicDataInfa(typeof(PokladniDoklad));
				info.Criteria = new BinaryOperator("TypDokladu.Oid", oidDate, BinaryOperatorType.Equal);
			}
		}
	}
	[AXProxy(typeof(FakturaDosla))]
	public class ChovaniFakturyDosle : ChovaniDokladu
	{
		/// <summary>
		/// Returns the member that gets focus after clen. The fixed chain runs Subjekt, Popis,
		/// DatumPorizeni, Datum, DUZP, DatumSplatnosti, EvidencniCisloDD, VariabilniSymbol,
		/// CastkaPredpis. Subjekt advances only when a subject is set; otherwise, and for any other
		/// member, the base decides.
		/// </summary>
		public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
		{
			FakturaDosla fakturaDosla = data as FakturaDosla;
			if (fakturaDosla != null)
			{
			    if (clen=="Subjekt" && ((Doklad)fakturaDosla).Subjekt!=null)
			    {
			        return "Popis";
			    } 
				else if (clen=="Popis")
				{
				    return "DatumPorizeni";
				}
				else if (clen=="DatumPorizeni")
				{
				    return "Datum";
				}
				else if (clen=="Datum")
				{
				    return "DUZP";
				}
				else if (clen=="DUZP")
				{
				    return "DatumSplatnosti";
				}
				else if (clen=="DatumSplatnosti")
				{
				    return "EvidencniCisloDD";
				}
				else if (clen=="EvidencniCisloDD")
				{
				    return "VariabilniSymbol";
				}
				else if (clen=="VariabilniSymbol")
				{
				    return "CastkaPredpis";
				}
				else if (clen=="Mena")
				{
				    // A national currency skips KurzMeny. For example, an approved invoice in
				    // national currency goes from Mena straight to RadkyDPH, and an unapproved one
				    // goes to Schvaleno.
				    if ((fakturaDosla.Mena != null && fakturaDosla.Mena.JeNarodniMena))
			        {
                        if (fakturaDosla.Schvaleno)
			            {
			                return "RadkyDPH";
			            }
                        else
			            {
			                return "Schvaleno";
			            }
			        } 
                    else
			        {
			            return "KurzMeny";
			        }
				}
				else if (clen=="Schvaleno")
				{
				    return "RadkyDPH";
				}
				else if (clen=="KurzMeny")
				{
				   
					if (fakturaDosla.Schvaleno)
			        {
			            return "RadkyDPH";
			        }
                    else
			        {
			            return "Schvaleno";
			        }
				}
			}
			return base.KamSkocit(data, clen, vPrvku);
		}
		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
		    if (jakoClen=="BankovniUcet")
		    {
		        if (data is FakturaDosla)
		        {
                    FakturaDosla faktura=(FakturaDosla)data;
		            if (faktura.Subjekt==null)
		            {
		            // The "0=1" condition matches nothing, so no accounts are offered until the
		            // invoice has a subject.
		            info.Criteria=CriteriaOperator.Parse("0=1", Array.Empty<object>());
		            }
		            else
		            {
		                // Offers only the subject's own accounts that are not flagged Nenabizet,
		                // sorted by Poradi, with IBAN shown as an extra column.
		                info.Criteria = new BinaryOperator("Subjekt.Oid", faktura.Subjekt.Oid, BinaryOperatorType.Equal) & !new BinaryOperator("Nenabizet", true, BinaryOperatorType.Equal);
		            }
		            info.KdeRadit="Poradi";
		            info.SloupecDalsiInfo="IBAN";
		        }
		        // The handler is attached for every BankovniUcet lookup, even when data is not a
		        // FakturaDosla.
		        info.CustomLookedUpObject += new HledacekInfo.CustomLookedUpValueHandler(Info_CustomLookedUpObject);
		    }
            if (jakoClen=="Subjekt")
            {
                info.Criteria=new BinaryOperator("JeDodavatel", true);
            }
            if (jakoClen=="Workflow")
            {
                info.NazevZobrazovanehoSloupce="Popis";
            }
			base.NastavHledacek(info, zPrvku, jakoClen, data);
		}
		/// <summary>
		/// Copies the chosen account's fields into the control's existing BankovniUcet, or into a
		/// new one created in the form's DataSpace. The looked-up object itself is therefore not
		/// stored. Setting Handled makes PredanaHodnota the result of the lookup.
		/// </summary>
		private void Info_CustomLookedUpObject(HledacekInfo info, CustomLookedUpValueArgs e)
		{
		    if ((e.VyhledanaHodnota is BankovniUcet) && info.Control is Torravio.Framework.Application.IAXDataProvider)
		    {
			    BankovniUcet curBU=null;
			    Torravio.Framework.Application.IAXDataProvider ctlDAta=(Torravio.Framework.Application.IAXDataProvider)info.Control;
			    if (ctlDAta.Data is BankovniUcet)
			    {
			        curBU=(BankovniUcet)ctlDAta.Data;
			    } else
			    {
			        curBU=new BankovniUcet(info.Control.Form.DataSpace);
			    }
			    if (curBU!=null)
			    {
			        BankovniUcet naCte=(BankovniUcet)e.VyhledanaHodnota;
			        curBU.Cislo=naCte.Cislo;
			        curBU.KodBanky=naCte.KodBanky;
			        curBU.Banka=naCte.Banka;
			        curBU.IBAN=naCte.IBAN;
			        curBU.BIC=naCte.BIC;
			        curBU.ZverejnenVRegistruPlatcuDPH=naCte.ZverejnenVRegistruPlatcuDPH;
			        // Called after all the fields are copied.
			        curBU.ThisStringChanged();
			        e.PredanaHodnota=curBU;
			        e.Handled=true;
			    }
		    }
		}
		public override void NastavStrategiiNacitaniDat(DataLoadingStrategy strategie)
		{
			base.NastavStrategiiNacitaniDat(strategie);
		}
		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			return base.DejMenuAkci(proPrvek);
		}
	}
}
