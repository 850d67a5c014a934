/*
 * When a card form is opened to create a Subjekt, pre-fills the new subject's Pobocka and Firma
 * from the data object focused where the action was started. That object can be a VazbaOsoby link
 * row or a Doklad. DejKlicObjektu turns a VazbaOsoby key into the key of whichever end of the link
 * has the action's data type. Any other data goes to the base class.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

#nullable enable

namespace Alvilia.Aplikace
{
    public class AkceKartySubjektu : AkceKarty
    {
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // The base call opens the form first; pre-filling only applies when it returned a
            // FormKarta whose focused object is a Subjekt, and only in the creation state.
            var fk = base.SpuseniAkce(zPrvku, sParametry) as FormKarta;
            if (VeStavu == TypPraceSDatyEnum.Zalozeni && fk is not null && fk.FocusedDataObject is Subjekt subjekt)
            {
                // zjistim aktivni prvek
                IAXFocusedDataProvider? afp = null;
                if (zPrvku is IAXFocusedDataProvider)
                {
                    afp = (IAXFocusedDataProvider)zPrvku;
                }
                // The focused data comes from the control itself unless it is a lookup control or
                // provides no focused data; in those cases the control's form is used when it is a
                // provider.
                if (zPrvku is IAXLookupControl || afp is null)
                {
                    if (zPrvku.Form is IAXFocusedDataProvider)
                    {
                        afp = zPrvku.Form as IAXFocusedDataProvider;
                    }
                }


                if (afp is not null)
                {
                    var data = afp.FocusedDataObject;
                    if (data is not null)
                    {
                        // An AXGUID is only a reference, so it is resolved to the real data object
                        // before its DataType and Key are read.
                        if (data is AXGUID guid)
                            data = (IAXDataDescription)guid.DejDatovyObjekt();

                        if (data.DataType == typeof(VazbaOsoby))
                        {
                            var vazba = subjekt.Session.Query<VazbaOsoby>().Where(x => x.Oid == (int)data.Key);
                            // Only the lower subject's type name and key plus the stored firm and
                            // branch keys are projected, so the link object itself is not loaded.
                            var info = vazba.Select(x => new
                            {
                                type = x.Podsubjekt == null ? null : x.Podsubjekt.DataInfo.XPObjectType.TypeName,
                                oid = x.Podsubjekt == null ? 0 : x.Podsubjekt.Oid,
                                firma = x.FirmaOid,
                                pobocka = x.PobockaOid

                            }).FirstOrDefault();

                            if (info is not null && info.oid > 0)
                            {
                                // The lower subject is assigned directly when it is a Pobocka or
                                // Firma, matched by full type name; a zero key means there is no
                                // lower subject, and nothing is filled.
                                if (info.type == typeof(Pobocka).FullName)
                                {
                                    subjekt.Pobocka = subjekt.Session.GetObjectByKey<Pobocka>(info.oid);
                                }
                                else if (info.type == typeof(Firma).FullName)
                                {
                                    subjekt.Firma = subjekt.Session.GetObjectByKey<Firma>(info.oid);
                                }
                                // The stored keys only fill what is still empty. Example: lower
                                // subject is Pobocka 12 and FirmaOid is 5, so Pobocka becomes 12
                                // and Firma becomes 5 unless already set; a key of 0 is skipped.
                                if (subjekt.Pobocka is null && info.pobocka != 0)
                                {
                                    subjekt.Pobocka = subjekt.Session.GetObjectByKey<Pobocka>(info.pobocka);
                                }
                                if (subjekt.Firma is null && info.firma != 0)
                                {
                                    subjekt.Firma = subjekt.Session.GetObjectByKey<Firma>(info.firma);
                                }
                            }
                        }
                    }

                    {
                        // A focused Doklad only pre-fills a new Osoba, copying the document's
                        // subject when it is a Pobocka and its legal subject when it is a Firma.
                        if (data is Doklad doklad && subjekt is Osoba o)
                        {
                            if (doklad.Subjekt is Pobocka pob)
                            {
                                subjekt.Pobocka = pob;
                            }
                            if (doklad.PravniSubjekt is Firma firm)
                            {
                                subjekt.Firma = firm;
                            }
                        }
                    }
                }
            }
            return fk!;
        }

        private void callback(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// For a VazbaOsoby link with both ends present, compares each end's DataInfo Oid with the
        /// one for TypDat. Example: Firma 5 is the upper end and Osoba 9 is the lower end; an
        /// action on Osoba returns 9. Otherwise it falls through to the base.
        /// </summary>
        public override object DejKlicObjektu(IAXDataDescription data)
        {
            if (data is not null && data is AXGUID guid)               
                data = (IAXDataDescription)guid.DejDatovyObjekt();

            
            if (data.DataType == typeof(VazbaOsoby))
            {
                using Session session = Torravio.Framework.SupervisorCore.GetSession();
                var vazba = session.Query<VazbaOsoby>().Where(x => x.Oid == (int)data.Key && x.Nadsubjekt != null && x.Podsubjekt != null);
                var info = vazba.Select(x => new
                {
                    nadTyp = x.Nadsubjekt.GUID.DataInfo.Oid,
                    nadKlic = x.Nadsubjekt.Oid,
                    podTyp = x.Podsubjekt.GUID.DataInfo.Oid,
                    podKlic = x.Podsubjekt.Oid,
                }).FirstOrDefault();

                if (info is not null)
                {
                    int t = SupervisorKlasikCore.DejKlicDataInfa(TypDat);
                    // The upper end is checked first, so it wins when both ends have the same
                    // type.
                    if (info.nadTyp == t)
                    {
                        return info.nadKlic;
                    }
                    else if (info.podTyp == t)
                    {
                        return info.podKlic;
                    }
                }
            }

            return base.DejKlicObjektu(data);
        }
    }
}
