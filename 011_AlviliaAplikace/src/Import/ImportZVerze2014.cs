/*
 * Holds one-off data corrections, each a public static method marked GodFunction, that rework
 * stored records: subject addresses and categories, person links, activity links, activity users
 * and sync flags, ThisString and AXGUID column sizes, and description text. The entity-based
 * methods load their full list with ToList before changing anything. The address, person-link,
 * activity-link and activity-user methods commit after each item or group, so a failure keeps
 * earlier commits. The description methods turn validation off, save once per pass, and log and
 * rethrow the space's exception when saving fails. UpdateAllTablesThisString instead runs raw SQL
 * through a session from SupervisorCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Import
{
    public static class ImportZVerze2014
    {
        /// <summary>
        /// Processes every subject that has a default link. It drops a blank Sidlo, makes the Sidlo
        /// carry katSidlo and lose the category with Oid 3, adds katPostovni to the Sidlo when no
        /// postal address has Oid postovni, and tags the subject when any postal address has Oid
        /// fakturacni.
        /// </summary>
        [GodFunction]
        public static void KorekceAdresDalvotia()
        {
            // These values are compared with contact category Oids below. fakturacni equals the
            // Oid that is later removed from the Sidlo.
            int postovni = 12;
            int fakturacni = 3;

            using (DatovyProstor p = new DatovyProstor())
            {
                // Both lookups run once, before the loop, and are shared by every subject.
                KategorieKontaktu katPostovni = p.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Korespondencní_adresa);
                KategorieKontaktu katSidlo = p.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Sídlo);
                // The category is created once, before the loop, so every tagged subject shares
                // this single new category.
                KategorieSubjektu katSFakturacni = new KategorieSubjektu(p) { Nazev = "S fakturační adresou" };

                // ToList fixes the subject set before the loop edits and commits data.
                foreach (Subjekt sub in p.Query<Subjekt>().ToList())
                {
                    if (sub.VychoziVazba != null)
                    {
                        // A Sidlo whose ThisString is blank is deleted, and the reference is
                        // cleared so the steps below see no Sidlo.
                        if (sub.VychoziVazba.Sidlo != null && string.IsNullOrWhiteSpace(sub.VychoziVazba.Sidlo.ThisString))
                        {
                            sub.VychoziVazba.Sidlo.Delete();
                            sub.VychoziVazba.Sidlo = null;
                        }

                        // The counts are taken before the Sidlo gets new categories, so they
                        // reflect only the contacts' existing categories.
                        int poketPostovni = sub.VychoziVazba.Kontakty.Count(x => x is PostovniAdresa && x.Kategorie.Any(y => y.Oid == postovni));
                        int pokFakturacni = sub.VychoziVazba.Kontakty.Count(x => x is PostovniAdresa && x.Kategorie.Any(y => y.Oid == fakturacni));

                        /// 'neaktuální' bylo přejmenováno na 'sídlo', ale ponecháno i staré
                        if (sub.VychoziVazba.Sidlo != null)
                        {
                            bool maNovemuSidlo = sub.VychoziVazba.Sidlo.Kategorie.Any(y => y.Oid == 1);
                            bool maStarmuNeaktualni = sub.VychoziVazba.Sidlo.Kategorie.Any(y => y.Oid == 3);

                            // Example: a Sidlo with categories of Oid 3 and 5 gains katSidlo and
                            // loses its Oid 3 entry, ending with Oid 5 plus katSidlo.
                            if (!maNovemuSidlo)
                                sub.VychoziVazba.Sidlo.Kategorie.Add(katSidlo);
                            if (maStarmuNeaktualni)
                                sub.VychoziVazba.Sidlo.Kategorie.Remove(sub.VychoziVazba.Sidlo.Kategorie.FirstOrDefault(y => y.Oid == 3));
                        }

                        // Example: when no postal address has a category with Oid 12 but a Sidlo
                        // exists, the Sidlo gets katPostovni.
                        if (poketPostovni == 0 && sub.VychoziVazba.Sidlo != null)
                        {
                            sub.VychoziVazba.Sidlo.Kategorie.Add(katPostovni);
                        }

                        if (pokFakturacni > 0)
                        {
                            // The category is attached through a new VazbaSubjektKategorie link,
                            // once per subject that has at least one matching address.
                            sub.Kategorie.Add(new VazbaSubjektKategorie(p) { Kategorie = katSFakturacni });
                        }
                    }

                    // This runs once per subject, outside the VychoziVazba check, whether or not
                    // anything changed.
                    p.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Keeps one VazbaOsoby per Podsubjekt and deletes every other link in the group. The
        /// best-ranked link gets its Sidlo, telephones, email and web filled from its own contacts.
        /// Changes are committed once per group.
        /// </summary>
        [GodFunction]
        public static void KorekceSubjektu()
        {
            using (DatovyProstor p = new DatovyProstor())
            {
                foreach (IGrouping<Subjekt, VazbaOsoby> group in p.Query<VazbaOsoby>().GroupBy(x => x.Podsubjekt).ToList())
                {
                    bool prvni = true;
                    // Links are ranked 0 with both Funkce and Pozice, 1 with only Funkce, 2 with
                    // only Pozice and 3 with neither. For example, links ranked 2, 0 and 3 are
                    // visited as 0, 2, 3, so the one with both is kept. OrderBy is stable, so ties
                    // keep their query order.
                    foreach (VazbaOsoby vazba in group.OrderBy(x => x.Funkce != null && x.Pozice != null ? 0 : x.Funkce != null ? 1 : x.Pozice != null ? 2 : 3))
                    {
                        if (prvni)
                        {
                            prvni = false;
                            // A later contact of the same kind overwrites an earlier one, so the
                            // last match in Kontakty wins. Fields with no match keep their
                            // previous value.
                            foreach (KontakBase kontakt in vazba.Kontakty)
                            {
                                if (kontakt is PostovniAdresa && kontakt.Kategorie.Any(y=>y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Sídlo))
                                    vazba.Sidlo = kontakt as PostovniAdresa;

                                // Telefony
                                if (kontakt is Telefon && kontakt.Vychozi)
                                    vazba.Telefon1 = kontakt as Telefon;

                                if (kontakt is Telefon && kontakt.Kategorie.Any(y => y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_2))
                                    vazba.Telefon2 = kontakt as Telefon;

                                // Emaily
                                if (kontakt is ElektronickaAdresa && kontakt.Vychozi)
                                    vazba.Email = kontakt as ElektronickaAdresa;

                                /// Webova stranka
                                if (kontakt is WebovaStranka && kontakt.Vychozi)
                                    vazba.Web = kontakt as WebovaStranka;
                            }
                        }
                        else
                        {
                            // všechny další vazby vymazat
                            vazba.Delete();
                        }
                    }

                    p.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Processes each activity in two passes. The first pass drops links to the Pobocka or
        /// Firma of a linked person or branch. The second pass points each remaining subject link
        /// at that subject's VychoziVazba. Changes are committed once per activity.
        /// </summary>
        [GodFunction]
        public static void KorekceVazebAktivit()
        {
            using (DatovyProstor p = new DatovyProstor())
            {
                foreach (Aktivita akt in p.Query<Aktivita>().ToList())
                {
                    // ToList copies the matches because the loop body deletes entries from
                    // akt.Objekty.
                    foreach (VazbaAktivityNaGUID aktSub in akt.Objekty.Where(x => x.Objekt != null && typeof(Subjekt).IsAssignableFrom(x.Objekt.DataInfo.XPObjectType.SystemType)).ToList())
                    {
                        if (aktSub.Objekt != null)
                        {
                            // The subject is found by comparing its GUID record's GUID value with
                            // the linked object's GUID.
                            Subjekt sub = p.Query<Subjekt>().FirstOrDefault(x => x.GUID.GUID == aktSub.Objekt.GUID);
                            if (sub != null)
                            {
                                // Example: an activity linked to a person, that person's branch
                                // and the company ends with only the person link; the branch link
                                // goes here and the company link goes below.
                                if (sub is Osoba && sub.Pobocka != null)
                                    p.Delete(akt.Objekty.Where(x => x.Objekt != null && x.Objekt.GUID == sub.Pobocka.GUID.GUID).ToList());
                                if (sub is Osoba || sub is Pobocka)
                                {
                                    if (sub.Firma != null)
                                        p.Delete(akt.Objekty.Where(x => x.Objekt != null && x.Objekt.GUID == sub.Firma.GUID.GUID).ToList());
                                }
                            }
                        }
                    }

                    foreach (VazbaAktivityNaGUID aktSub in akt.Objekty.Where(x => x.Objekt != null && typeof(Subjekt).IsAssignableFrom(x.Objekt.DataInfo.XPObjectType.SystemType)))
                    {
                        Subjekt sub = p.Query<Subjekt>().FirstOrDefault(x => x.GUID.GUID == aktSub.Objekt.GUID);
                        if (sub != null && sub.VychoziVazba != null)
                        {
                            // Both the GUID reference and the Subjekt reference are switched, so
                            // they point at the same default link.
                            aktSub.Objekt = sub.VychoziVazba.GUID;
                            aktSub.Subjekt = sub.VychoziVazba;
                        }
                    }

                    p.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Trims ThisString and narrows it to nvarchar(128), then does the same for the AXGUID
        /// description columns. KratkyPopis is trimmed and narrowed to 128. DlouhyPopis is trimmed
        /// with the same 128 value but sized to 256. KlicovaSlova is only trimmed, to 4000.
        /// </summary>
        [GodFunction]
        public static void UpdateAllTablesThisString()
        {
            using (Session s = SupervisorCore.GetSession())
            {
                const int MAXLENGTH = 128;

                foreach (DevExpress.Xpo.Metadata.XPClassInfo ci in s.Dictionary.Classes)
                {
                    if (ci.IsPersistent)
                    {
                        if (typeof(DatovyObjekt).IsAssignableFrom(ci.ClassType))
                        {
                            // Only a class whose base class is not persistent gets the statements,
                            // so each hierarchy's top persistent table is altered once and derived
                            // tables are skipped.
                            if (!ci.BaseClass.IsPersistent)
                            {
                                // The update runs before the ALTER so stored values already fit
                                // the new column size.
                                s.ExecuteNonQuery(string.Format("update {0} set ThisString = substring(ThisString,0,{1})", ci.TableName, MAXLENGTH));

                                s.ExecuteNonQuery(string.Format("ALTER TABLE {0} ALTER COLUMN ThisString nvarchar({1})", ci.TableName, MAXLENGTH));
                            }
                        }
                    }
                }

                // uprava tabulky GUID
                s.ExecuteNonQuery(string.Format("update AXGUID set KratkyPopis = substring(KratkyPopis,0,{0})", MAXLENGTH));
                s.ExecuteNonQuery(string.Format("ALTER TABLE AXGUID ALTER COLUMN KratkyPopis nvarchar({0})", MAXLENGTH));

                s.ExecuteNonQuery(string.Format("update AXGUID set DlouhyPopis = substring(DlouhyPopis,0,{0})", MAXLENGTH));
                // The column size is MAXLENGTH * 2 = 256, while the update above trims with
                // MAXLENGTH.
                s.ExecuteNonQuery(string.Format("ALTER TABLE AXGUID ALTER COLUMN DlouhyPopis nvarchar({0})", MAXLENGTH * 2));

                // Only the data is trimmed here; the KlicovaSlova column type is not changed.
                s.ExecuteNonQuery(string.Format("update AXGUID set KlicovaSlova = substring(KlicovaSlova,0,{0})", 4000));
            }
        }

        /// <summary>
        /// Makes sure every activity with a Uzivatel also lists that user in Uzivatele, and commits
        /// after each activity.
        /// </summary>
        [GodFunction]
        public static void KorekceUzivateluAktivit()
        {
            using (DatovyProstor p = new DatovyProstor())
            {
                foreach (Aktivita aktivita in p.Query<Aktivita>().Where(x => x.Uzivatel != null).ToList())
                {
                    // Users are matched by Oid. Example: Uzivatel with Oid 7 and Uzivatele holding
                    // only Oid 4 gains an entry for 7, while an activity already listing 7 is left
                    // unchanged.
                    if (aktivita.Uzivatel != null && aktivita.Uzivatele.Any(x => x.Uzivatel != null && x.Uzivatel.Oid == aktivita.Uzivatel.Oid) == false)
                    {
                        aktivita.Uzivatele.Add(new UzivatelAktivity(aktivita.Session) { Uzivatel = aktivita.Uzivatel });
                    }

                    p.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Turns each UzivatelSynchronizace record into a SynchronizovatOutlook flag on the
        /// matching user entry of its activity, then deletes the record and commits. Every record
        /// is deleted, including those whose object is null, is not an Aktivita, or has no matching
        /// user.
        /// </summary>
        [GodFunction]
        public static void KorekceSynchronizaceAktivit()
        {
            using (DatovyProstor p = new DatovyProstor())
            {
                foreach (UzivatelSynchronizace synch in p.Query<UzivatelSynchronizace>().ToList())
                {
                    if (synch.Objekt != null)
                    {
                        Aktivita act = synch.Objekt.DejDatovyObjekt() as Aktivita;
                        if (act != null)
                        {
                            // The flag goes to the activity user of the sync record's user; a
                            // record without a user matches none.
                            UzivatelAktivity ua = synch.Uzivatel == null ? null : act.Uzivatele.FirstOrDefault(x => x.Uzivatel != null && x.Uzivatel.Oid == synch.Uzivatel.Oid);
                            if (ua != null)
                            {
                                ua.SynchronizovatOutlook = true;
                            }
                        }
                    }

                    synch.Delete();
                    p.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Converts Firma.Popis and then Firma.Rezerva3 to HTML for companies whose text is
        /// non-empty and lacks "&lt;!DOCTYPE". That test keeps already converted text from being
        /// converted again on a rerun.
        /// </summary>
        [GodFunction]
        public static void KorekcePopisuSubjektu()
        {
            DatovyProstor p = new DatovyProstor { PerformValidations = false };

            using (p)
            {
                foreach (Firma firma in p.Query<Firma>().Where(x => x.Popis != null && x.Popis != "").Where(x => !x.Popis.Contains("<!DOCTYPE")).ToList())
                {
                    // vymazani logu
                    firma.PotlacitZaznamPosledniZmeny = true;

                    // prevod do htmlu
                    firma.Popis = firma.Popis.ConvertString2HTMLString();
                }

                // Saving after the first pass means a failure stops the run before Rezerva3 is
                // touched; the exception is logged as a warning and rethrown.
                if (!p.Save(true))
                {
                    SupervisorCore.LogException(p.Exception, LogSeverityEnum.Warning);
                    throw p.Exception;
                }

                foreach (Firma firma in p.Query<Firma>().Where(x => x.Rezerva3 != null && x.Rezerva3 != "").Where(x => !x.Rezerva3.Contains("<!DOCTYPE")).ToList())
                {
                    // vymazani logu
                    firma.PotlacitZaznamPosledniZmeny = true;

                    // prevod do htmlu
                    firma.Rezerva3 = firma.Rezerva3.ConvertString2HTMLString();
                }

                if (!p.Save(true))
                {
                    SupervisorCore.LogException(p.Exception, LogSeverityEnum.Warning);
                    throw p.Exception;
                }
            }
        }

        /// <summary>
        /// Rebuilds every company's Popis by appending the current Popis and the tabulkakolek
        /// resource into a rich-edit document, setting Calibri 10 as the default character format,
        /// and storing the resulting HTML. No filter is applied, so each run appends the resource
        /// again.
        /// </summary>
        [GodFunction]
        public static void KorekcePopisuKolekSubjektu()
        {
            DatovyProstor p = new DatovyProstor { PerformValidations = false };

            using (p)
            {
                foreach (Firma firma in p.Query<Firma>().ToList())
                {
                    // vymazani logu
                    firma.PotlacitZaznamPosledniZmeny = true;

                    // A new document server is created per company, so each Popis starts from an
                    // empty document; using disposes it afterwards.
                    using (DevExpress.XtraRichEdit.RichEditDocumentServer srv = new DevExpress.XtraRichEdit.RichEditDocumentServer())
                    {
                        srv.Document.AppendHtmlText(firma.Popis);
                        srv.Document.AppendHtmlText(Properties.Resources.tabulkakolek);

                        srv.Document.DefaultCharacterProperties.FontName = "Calibri";
                        srv.Document.DefaultCharacterProperties.FontSize = 10;

                        firma.Popis = srv.HtmlText;
                    }
                }

                if (!p.Save(true))
                {
                    SupervisorCore.LogException(p.Exception, LogSeverityEnum.Warning);
                    throw p.Exception;
                }
            }
        }

        /// <summary>
        /// For every ObjednavkaDosla, builds HTML from Zapati, a bold heading and Poznamka, and
        /// stores it in Zahlavi; Zapati and Poznamka are not changed. Everything is saved once at
        /// the end.
        /// </summary>
        [GodFunction]
        public static void KorekceObjednavekNordadex()
        {
            DatovyProstor p = new DatovyProstor { PerformValidations = false };

            using (p)
            {
                foreach (var obj in p.Query<ObjednavkaDosla>().ToList())
                {
                    // vymazani logu
                    obj.PotlacitZaznamPosledniZmeny = true;

                    using (DevExpress.XtraRichEdit.RichEditDocumentServer srv = new DevExpress.XtraRichEdit.RichEditDocumentServer())
                    {
                        srv.Document.AppendHtmlText(obj.Zapati);
                        srv.Document.AppendHtmlText("<br/><br/><b>Požadovaná oprava: </b><br/>");
                        srv.Document.AppendHtmlText(obj.Poznamka);

                        srv.Document.DefaultCharacterProperties.FontName = "";
                        srv.Document.DefaultCharacterProperties.FontSize = 10;

                        obj.Zahlavi = srv.HtmlText;
                    }
                }

                if (!p.Save(true))
                {
                    SupervisorCore.LogException(p.Exception, LogSeverityEnum.Warning);
                    throw p.Exception;
                }
            }
        }

        /// <summary>
        /// Turns every non-empty Pobocka.Popis containing "&lt;!DOCTYPE" back into plain text, with
        /// PotlacitZaznamPosledniZmeny set, then saves all branches at once and logs and rethrows
        /// on failure.
        /// </summary>
        [GodFunction]
        public static void ReKorekcePopisuPobocek()
        {
            DatovyProstor p = new DatovyProstor { PerformValidations = false };

            using (p)
            {
                foreach (Pobocka pob in p.Query<Pobocka>().Where(x => x.Popis != null && x.Popis != "").Where(x=>x.Popis.Contains("<!DOCTYPE")).ToList())
                {
                    // vymazani logu
                    pob.PotlacitZaznamPosledniZmeny = true;
                    pob.Popis = pob.Popis.ConvertHTMLString2PlainString();
                }

                if (!p.Save(true))
                {
                    SupervisorCore.LogException(p.Exception, LogSeverityEnum.Warning);
                    throw p.Exception;
                }
            }
        }
    }
}
