/*
 * Common behaviour for document templates (SablonaDokladu). It decides which template types may be
 * created from the default-template column of a document-series lookup. It also narrows the
 * document and e-mail body report lookups to reports of the template's document type. The template
 * behaviours shown here derive from it and call its NastavHledacek after their own member-specific
 * filters, so its report filtering runs after theirs and then reaches ChovaniDatVAplikaci.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaDokladu))]
    public class ChovaniSablon : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Returns the template types that may be created for a control. For the SablonaDefault
        /// lookup column it answers from the focused document series: the series' document type
        /// maps one-to-one to its template type. For example, a series for FakturaVystavena yields
        /// only SablonaFakturaVystavena. Any other control goes to the base.
        /// </summary>
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            // je tu výjimka, když se v lookupu pro Sloupec "Načíst sloupce z šablony šablony " se filtruje od šablon, ze kterých se má šablona převzít
            if (zPrvku is AXLookupColumn)
            {
                AXLookupColumn sloupec = (AXLookupColumn)zPrvku;

                if (sloupec.FieldName == nameof(RadaDokladu.SablonaDefault))
                {
                    // If the focused row is not a RadaDokladu, or its type matches none of the
                    // cases below, the empty list at the end is returned and nothing can be
                    // created from this column.
                    if (sloupec.View.FocusedDataObject is RadaDokladu)
                    {
                        // Resolves the persistent class of the series' document type. The
                        // comparisons below use exact type equality, so a subclass of a listed
                        // document type matches none of them.
                        Type typObjektu = ((RadaDokladu)sloupec.View.FocusedDataObject).TypDokladu.XPObjectType.SystemType;

                        if (typObjektu == typeof(ObjednavkaDosla))
                        {
                            return new List<Type>() { typeof(SablonaObjednavkaDosla) };
                        }
                        if (typObjektu == typeof(DodaciList))
                        {
                            return new List<Type>() { typeof(SablonaDodaciList) };
                        }
                        if (typObjektu == typeof(FakturaVystavena))
                        {
                            return new List<Type>() { typeof(SablonaFakturaVystavena) };
                        }
                        if (typObjektu == typeof(ZalohaVystavena))
                        {
                            return new List<Type>() { typeof(SablonaZalohaVystavena) };
                        }
                        if (typObjektu == typeof(ZalohaDosla))
                        {
                            return new List<Type>() { typeof(SablonaZalohaDosla) };
                        }
                        if (typObjektu == typeof(ObjednavkaVystavena))
                        {
                            return new List<Type>() { typeof(SablonaObjednavkaVystavena) };
                        }
                        if (typObjektu == typeof(Prijemka))
                        {
                            return new List<Type>() { typeof(SablonaPrijemka) };
                        }
                        if (typObjektu == typeof(Vydejka))
                        {
                            return new List<Type>() { typeof(SablonaVydejka) };
                        }
                        if (typObjektu == typeof(Prevodka))
                        {
                            return new List<Type>() { typeof(SablonaPrevodka) };
                        }
                        if (typObjektu == typeof(PokladniDoklad))
                        {
                            return new List<Type>() { typeof(SablonaPokladniDoklad) };
                        }
                        if (typObjektu == typeof(BankovniDoklad))
                        {
                            return new List<Type>() { typeof(SablonaBankovniDoklad) };
                        }
                        if (typObjektu == typeof(PrikazKUhrade))
                        {
                            return new List<Type>() { typeof(SablonaPrikazKUhrade) };
                        }
                        if (typObjektu == typeof(FakturaDosla))
                        {
                            return new List<Type>() { typeof(SablonaFakturaDosla) };
                        }
                        if (typObjektu == typeof(Reklamace))
                        {
                            return new List<Type>() { typeof(SablonaReklamace) };
                        }
                        if (typObjektu == typeof(Nabidka))
                        {
                            return new List<Type>() { typeof(SablonaNabidka) };
                        }
                        if (typObjektu == typeof(VyrobniPrikaz))
                        {
                            return new List<Type>() { typeof(SablonaVyrobniPrikaz) };
                        }
                        if (typObjektu == typeof(ZmenaMajetku))
                        {
                            return new List<Type>() { typeof(SablonaZmenaMajetku) };
                        }
                        if (typObjektu == typeof(ObecnyUcetniDoklad))
                        {
                            return new List<Type>() { typeof(SablonaObecnyUcetniDoklad) };
                        }
                        if (typObjektu == typeof(ServisniZakazka))
                        {
                            return new List<Type>() { typeof(SablonaServisniZakazka) };
                        }
                        if (typObjektu == typeof(Zapujcka))
                        {
                            return new List<Type>() { typeof(SablonaZapujcka) };
                        }
                        if (typObjektu == typeof(VykazPrace))
                        {
                            return new List<Type>() { typeof(SablonaVykazPrace) };
                        }
                        if (typObjektu == typeof(MzdovyDoklad))
                        {
                            return new List<Type>() { typeof(SablonaMzdovyDoklad) };
                        }
                    }
                    // Returns an empty list rather than the base result, so the SablonaDefault
                    // column never falls back to the general set of creatable types.
                    return new List<Type>();
                }
            }
            return base.DejTypyDatZalozitelnych(zPrvku);
        }

        /// <summary>
        /// Forwards unchanged to the base lookup definition.
        /// </summary>
        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, String jakoClen, Torravio.Framework.IAXDataDescription data)
        {
            return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }
        /// <summary>
        /// Nastav hledáček dané šablony.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            // The document report and the e-mail body report are filtered the same way. Any other
            // member is left for the base.
            if (jakoClen == "ReportDokladu" || jakoClen == "ReportTeloEmailu")
            {
                if (data is SablonaDokladu)
                {
                    SablonaDokladu sablona = (SablonaDokladu)data;

                    if (sablona.TypDokladu != null)
                    {
                        // Maps the stored document-type key to its runtime data type, whose
                        // metadata decides the report filter.
                        Type menenyTyp = SupervisorKlasikCore.DejTypDat(sablona.TypDokladu.Oid);

                        if (zPrvku != null)
                        {
                            // DataSpace may be null; metadata is then null and no filter is set.
                            var metadata = zPrvku.Form.DataSpace?.GetIAXObjectMetaData(menenyTyp);

                            // Only types with a detail task get the filter. Otherwise info keeps
                            // whatever criteria it already carried.
                            if (metadata?.DetailTask != null)
                            {
                                info.NazevZobrazovanehoSloupce = "ThisString";
                                // Reports are matched by class FormSestava.tridaReportu and by a
                                // variant equal to the data type's local name, and are shown by
                                // their ThisString column.
                                info.Criteria = new BinaryOperator("Trida", FormSestava.tridaReportu) & new BinaryOperator("Varianta", metadata.DataType.GetLocalName());
                            }
                        }
                    }
                }
            }
            // Called in every case, including after a filter was set, so info always reaches the
            // base.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
