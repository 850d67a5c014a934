/*
 * Loads address-book data from a SQL Server source database, whose connection string comes from an
 * environment variable, into the application's objects: code lists, categories and their tree,
 * companies, branches, persons, contacts, notes and category links. Every import method reads a
 * whole source table into a DataTable, creates or fills one object per row in the shared static
 * unit of work `uow`, and commits after each row. Source keys are remembered in static
 * dictionaries so that later imports can resolve references, which means the methods must run in
 * one process and in dependency order. A separate repair method rewrites note dates and authors on
 * companies from the same source table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torravio.Framework;
using Microsoft.Data.SqlClient;

namespace Alvilia.Aplikace.Adresar;

/// <summary>
/// The static dictionaries are only ever added to, so each import is meant to run once per process.
/// Running it again, or meeting a repeated source key, makes Dictionary.Add throw after earlier
/// rows have already been committed. A working order is ImportCiselniku, ImportFirem,
/// ImportPobocek, ImportOsob, then ImportVazebKategorii.
/// </summary>
public static class UlohaPrevoduYpsilonu
{
    /// <summary>
    /// Every import reads this on each call, so a missing variable throws InvalidOperationException
    /// before any source connection is opened.
    /// </summary>
    private static string DejYpsilonConnectionString() => Environment.GetEnvironmentVariable("TORRAVIO_YPSILON_CONNECTION_STRING") ?? throw new InvalidOperationException("TORRAVIO_YPSILON_CONNECTION_STRING neni nakonfigurovan.");

    /// <summary>
    /// Resets every note of every company to 2010-01-01 and WriteProtected, then gives one note per
    /// company the company's last-edit date and user from source table o0c1, matched by Ico.
    /// </summary>
    [GodFunction]
    public static void OpravPoznamkyYpsilon()
    {
        // Uses its own DatovyProstor rather than the static `uow`, and disposes it when the method
        // ends.
        using var space = new DatovyProstor();
        // ToList fixes the company list up front, so the loop walks a stable list while notes are
        // saved and committed inside it.
        foreach (var firma in space.Query<Firma>().ToList())
        {
            foreach (var pozn in firma.Poznamky)
            {
                // The reset runs before the choice below, so every note that is not picked keeps
                // these fixed values.
                pozn.Datum = new(2010, 1, 1);
                pozn.DatumOd = new DateTime(2010, 1, 1);
                pozn.DatumDo = new DateTime(2010, 1, 1);
                pozn.Bezpecnost = Aktivita.PravaKAktiviteEnum.WriteProtected;
                pozn.Save();
            }

            // Picks the first note whose GUID.Synchronizace collection is empty. If there is none,
            // the company only gets the reset, which is saved by the final commit.
            var lastPozn = firma.Poznamky.FirstOrDefault(x => x.GUID.Synchronizace.Count == 0);
            if (lastPozn is not null)
            {
                using SqlConnection con = new();
                var connectionString = DejYpsilonConnectionString();
                con.ConnectionString = connectionString;
                con.Open();
                SqlCommand cmd = new("SELECT DatumPosledniEditace, Uzivatel FROM o0c1 WHERE Ico = @ico", con);
                // A company with a null Ico is queried with an empty string instead of a null
                // parameter.
                cmd.Parameters.AddWithValue("@ico", firma.Ico ?? string.Empty);
                SqlDataAdapter da = new(cmd);
                DataTable dt = new();
                da.Fill(dt);
                // The real date is applied only when exactly one source row has this Ico and its
                // first column is a DateTime. Zero rows, duplicate rows or a NULL date leave the
                // note at 2010-01-01. The per-company CommitChanges is also reached only inside this branch.
                if (dt.Rows.Count == 1 && dt.Rows[0][0] is DateTime)
                {
                    // The user is changed only when the second column is an int. A NULL or a
                    // different type leaves the note's Uzivatel unchanged, but the date below is
                    // still applied.
                    if (dt.Rows[0][1] is int) // Pusobeni uzivatele
                    {
                        var odOID = (int)dt.Rows[0][1];
                        // Translates the source number into a Uzivatel key. For example, 6 becomes
                        // 8, 17 becomes 12, and both 2 and 3 become 1. Any value not listed, such
                        // as 13 to 16, falls to the default of 1.
                        switch (odOID)
                        {
                            case 1:
                                odOID = 3;
                                break;
                            case 2:
                                odOID = 1;
                                break;
                            case 3:
                                odOID = 1;
                                break;
                            case 4:
                                odOID = 4;
                                break;
                            case 5:
                                odOID = 2;
                                break;
                            case 6:
                                odOID = 8;
                                break;
                            case 7:
                                odOID = 5;
                                break;
                            case 8:
                                odOID = 9;
                                break;
                            case 9:
                                odOID = 6;
                                break;
                            case 10:
                                odOID = 10;
                                break;
                            case 11:
                                odOID = 7;
                                break;
                            case 12:
                                odOID = 11;
                                break;
                            case 17:
                                odOID = 12;
                                break;
                            default:
                                odOID = 1;
                                break;
                        }
                        // Loads the user in the note's own Session and assigns the same object to
                        // both the note and the company's GUID.UzivatelPoslZmeny.
                        var uzivatel = lastPozn.Session.GetObjectByKey<Uzivatel>(odOID);

                        lastPozn.Uzivatel = uzivatel;
                        firma.GUID.UzivatelPoslZmeny = uzivatel;
                    }


                    // The chosen note gets the source date in all three date fields, and the
                    // company's GUID.DatumPoslZmeny is set to the same value, so note and company
                    // agree.
                    lastPozn.Bezpecnost = Aktivita.PravaKAktiviteEnum.WriteProtected;
                    var dateFirm = (DateTime)dt.Rows[0][0];
                    lastPozn.Datum = dateFirm;
                    lastPozn.DatumOd = dateFirm;
                    lastPozn.DatumDo = dateFirm;
                    firma.GUID.DatumPoslZmeny = dateFirm;
                    lastPozn.Save();
                    space.CommitChanges();
                }
            }
        }
        // Saves the remaining changes, including the reset of companies whose chosen-note branch
        // did not run.
        space.CommitChanges();


    }

    /// <summary>
    /// Maps the source ico to the Firma filled by ImportFirem. ImportPobocek, ImportOsob and
    /// ImportVazebKategorii read it to link their objects to companies.
    /// </summary>
    private static Dictionary<string, Firma> firmy = new();
    /// <summary>
    /// Maps o0c1e.radekid to the Osoba created by ImportOsob. Only ImportVazebKategorii reads it.
    /// </summary>
    private static Dictionary<int, Osoba> osoby = new();
    /// <summary>
    /// Maps o0c1b.radekid to the Pobocka created by ImportPobocek. Only ImportVazebKategorii reads
    /// it.
    /// </summary>
    private static Dictionary<int, Pobocka> pobocky = new();
    /// <summary>
    /// This and the next three maps take a code-list table's OID to the object created for it. They
    /// are filled by ImportCiselniku and read by the company, person and category-link imports.
    /// </summary>
    private static Dictionary<int, KategorieSubjektu> kategorie = new();
    private static Dictionary<int, FunkceOsoby> funkce = new();
    private static Dictionary<int, TypSubjektu> typy = new();
    private static Dictionary<int, ZdrojZiskaniSubjektu> zdroje = new();
    /// <summary>
    /// Maps a source person id to every company or branch row whose Osoba column named it.
    /// ImportOsob reads it to set contact persons once that person exists.
    /// </summary>
    private static Dictionary<int, List<Subjekt>> kontaktniosoby = new();
    /// <summary>
    /// Index of countries by Kod. It is rebuilt at the start of ImportFirem and ImportPobocek, so
    /// it reflects the countries present in `uow` at that moment.
    /// </summary>
    private static UniqueIndex<string, Zeme> zeme;

    /// <summary>
    /// Imports companies from o0c1, updating a company with the same Ico or creating a new one. It
    /// needs ImportCiselniku to have run earlier in the process for type and source lookups.
    /// </summary>
    [GodFunction]
    public static void ImportFirem()
    {
        zeme = new(uow, x => x.Kod);
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM o0c1", con);
        DataTable dt = new();
        da.Fill(dt);

        // The four contact categories are looked up once before the loop. telefon uses Telefon_1
        // and mobil uses Telefon_2.
        var kontaktniTelefon = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_1);
        var kontaktniMobil = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_2);
        var kontaktniEmail = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Email);
        var kontaktniWeb = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Www);

        // The logged-in user becomes the author of every note created here.
        var uzivatel = Uzivatel.DejPrihlasenehoUzivatele(uow);

        foreach (DataRow row in dt.Rows)
        {
            // A row whose ico is not a string, for example DBNull, is skipped entirely and nothing
            // is committed for it.
            String? oid = row["ico"] as String;
            if (oid is not null)
            {
                // Reuses an existing company with the same Ico, so a rerun updates fields instead
                // of creating a second company.
                var firma = uow.Query<Firma>().FirstOrDefault(x => x.Ico == oid);
                if (firma is null)
                {
                    firma = new(uow);
                }

                // A second source row with the same ico throws here and ends the import. Rows
                // before it have already been committed.
                firmy.Add(oid, firma);
                firma.Ico = oid;
                firma.Nazev = GetRowValue<string>(row, "nazev");
                firma.Smlouva = GetRowValue<string>(row, "KupniSmlouva");
                firma.Rezerva1 = GetRowValue<string>(row, "Platby");
                firma.Rezerva2 = GetRowValue<string>(row, "Hodnoceni");
                firma.Nazev1 = GetRowValue<string>(row, "nazev1");
                firma.DodaciAdresa.Ulice = GetRowValue<string>(row, "ulice");
                firma.DodaciAdresa.Zeme = zeme.Find(GetRowValue<string>(row, "zeme"));
                firma.DodaciAdresa.Obec = GetRowValue<string>(row, "obec");
                firma.DodaciAdresa.PSC = GetRowValue<string>(row, "psc");
                firma.Popis = GetRowValue<string>(row, "Popis");
                // The contact person cannot be set yet because persons are imported later. The
                // source person id is recorded with this company, and ImportOsob sets
                // KontaktniOsoba from it.
                if (row["Osoba"] != DBNull.Value)
                {
                    if (kontaktniosoby.TryGetValue((int)row["Osoba"], out var coll))
                    {
                        coll.Add(firma);
                    }
                    else
                    {
                        kontaktniosoby.Add((int)row["Osoba"], [firma]);
                    }
                }
                // typy and zdroje have entries only if ImportTypu and ImportZdroju ran earlier in
                // the same process.
                if (row["Typ1"] != DBNull.Value) firma.Typ = typy.Find(GetRowValue<int>(row, "Typ1"));
                if (row["Zdroj"] != DBNull.Value) firma.Zdroj = zdroje.Find(GetRowValue<int>(row, "Zdroj"));

                // The note dates are set to the current time here. OpravPoznamkyYpsilon later
                // overwrites them.
                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "RtfPoznamka")))
                {
                    var poznamky = firma.Poznamky;
                    var pozn = new Poznamka(uow)
                    {
                        Datum = DateTime.Now,
                        DatumOd = DateTime.Now,
                        DatumDo = DateTime.Now,
                        Uzivatel = uzivatel,
                        Telo = GetRowValue<string>(row, "RtfPoznamka").ConvertRTF2HTMLString()
                    };
                    poznamky.Add(pozn);
                }

                // Contacts and notes are added, never replaced, so a reused company gains another
                // copy on each import.
                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "e_mail")))
                {
                    var kont = new ElektronickaAdresa(uow) { Email = GetRowValue<string>(row, "e_mail") };
                    kont.Kategorie.Add(kontaktniEmail);
                    firma.Kontakty.Add(kont);
                }

                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "telefon")))
                {
                    var kont = new Telefon(uow) { Cislo = GetRowValue<string>(row, "telefon") };
                    kont.Kategorie.Add(kontaktniTelefon);
                    firma.Kontakty.Add(kont);
                }

                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "mobil")))
                {
                    var kontakt = new Telefon(uow) { Cislo = GetRowValue<string>(row, "mobil") };
                    kontakt.Kategorie.Add(kontaktniMobil);
                    firma.Kontakty.Add(kontakt);
                }

                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "www")))
                {
                    var kontakt = new WebovaStranka(uow) { Www = GetRowValue<string>(row, "www") };
                    kontakt.Kategorie.Add(kontaktniWeb);
                    firma.Kontakty.Add(kontakt);
                }
                // Committing per row means a failure in a later row does not undo companies
                // already imported.
                uow.CommitChanges();
            }
        }
    }

    /// <summary>
    /// Imports branches from o0c1b, always creating a new Pobocka. Each is linked to a company only
    /// through the firmy map filled by ImportFirem in this process.
    /// </summary>
    [GodFunction]
    public static void ImportPobocek()
    {
        zeme = new(uow, x => x.Kod);
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM o0c1b", con);
        DataTable dt = new();
        da.Fill(dt);

        var kontaktniTelefon = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_1);
        var kontaktniMobil = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_2);
        var kontaktniEmail = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Email);
        var kontaktniWeb = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Www);


        foreach (DataRow row in dt.Rows)
        {
            // Any exception in a row is shown together with that row through ShowException, and
            // the loop continues with the next row.
            try
            {
                // The unboxing cast requires radekid to be a non-null int. Any other value throws,
                // and the catch below handles it.
                int oid = (int)row["radekid"];
                var pobocka = new Pobocka(uow);
                pobocky.Add(oid, pobocka);
                pobocka.Nazev = GetRowValue<string>(row, "nazev");
                pobocka.Misto = GetRowValue<string>(row, "misto");

                String ico = GetRowValue<string>(row, "ico");
                // An ico that is blank, or was not imported by ImportFirem in this process, leaves
                // the branch without a company.
                if (!string.IsNullOrWhiteSpace(ico) && firmy.TryGetValue(ico, out Firma firma))
                {
                    pobocka.Firma = firma;
                }
                // The branch is recorded under its person id like companies are. ImportOsob acts
                // only on Firma entries, so branches get no contact person from it.
                if (row["Osoba"] != DBNull.Value)
                {
                    if (kontaktniosoby.TryGetValue((int)row["Osoba"], out var coll))
                    {
                        coll.Add(pobocka);
                    }
                    else
                    {
                        kontaktniosoby.Add((int)row["Osoba"], [pobocka]);
                    }
                }
                pobocka.DodaciAdresa.Ulice = GetRowValue<string>(row, "ulice");
                pobocka.DodaciAdresa.Zeme = zeme.Find(GetRowValue<string>(row, "zeme"));
                pobocka.DodaciAdresa.Obec = GetRowValue<string>(row, "obec");
                pobocka.DodaciAdresa.PSC = GetRowValue<string>(row, "psc");


                // Branch notes get only Datum, with no DatumOd, DatumDo or Uzivatel.
                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "RtfPoznamka")))
                {
                    var poznamky = pobocka.Poznamky;
                    var pozn = new Poznamka(uow)
                    {
                        Datum = DateTime.Now,
                        Telo = GetRowValue<string>(row, "RtfPoznamka").ConvertRTF2HTMLString()
                    };
                    poznamky.Add(pozn);
                }

                // Branches import e-mail, telefon and mobil. The www column is not read.
                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "e_mail")))
                {
                    var kont = new ElektronickaAdresa(uow) { Email = GetRowValue<string>(row, "e_mail") };
                    kont.Kategorie.Add(kontaktniEmail);
                    pobocka.Kontakty.Add(kont);

                }

                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "telefon")))
                {
                    var kont = new Telefon(uow) { Cislo = GetRowValue<string>(row, "telefon") };
                    kont.Kategorie.Add(kontaktniTelefon);
                    pobocka.Kontakty.Add(kont);
                }

                if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "mobil")))
                {
                    var kontakt = new Telefon(uow) { Cislo = GetRowValue<string>(row, "mobil") };
                    kontakt.Kategorie.Add(kontaktniMobil);
                    pobocka.Kontakty.Add(kontakt);
                }
                uow.CommitChanges();
            }
            catch (Exception ex)
            {
                ex.ShowException(data: row);
            }
        }
    }

    /// <summary>
    /// Deletes all branches, persons, companies, subject categories, category links and person
    /// functions, then commits once. ZdrojZiskaniSubjektu and TypSubjektu are not in the list, and
    /// the static maps keep their entries.
    /// </summary>
    [GodFunction]
    public static void Vymazpredimportemypsilon()
    {
        uow.Delete(uow.Query<Pobocka>().ToList());
        uow.Delete(uow.Query<Osoba>().ToList());
        uow.Delete(uow.Query<Firma>().ToList());
        uow.Delete(uow.Query<KategorieSubjektu>().ToList());
        uow.Delete(uow.Query<VazbaSubjektKategorie>().ToList());
        uow.Delete(uow.Query<FunkceOsoby>().ToList());
        uow.CommitChanges();
    }

    /// <summary>
    /// Shared unit of work for every import and for the delete method. All their changes and
    /// commits go through this one instance.
    /// </summary>
    private static DatovyProstor uow = new();
    /// <summary>
    /// ImportKategorii only records parent OIDs, so VytvorStromKategorii must come after it to set
    /// Parent on the categories.
    /// </summary>
    [GodFunction]
    public static void ImportCiselniku()
    {
        ImportFunkce();
        ImportZdroju();
        ImportTypu();
        ImportKategorii();
        VytvorStromKategorii();

    }

    /// <summary>
    /// Reads FunkceOsoby, creates one FunkceOsoby per row and maps its OID for ImportOsob. A
    /// repeated OID throws in Add.
    /// </summary>
    public static void ImportFunkce()
    {
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM FunkceOsoby", con);
        DataTable dt = new();
        da.Fill(dt);
        foreach (DataRow row in dt.Rows)
        {

            int oid = (int)row["OID"];
            var nfunkce = new FunkceOsoby(uow);
            funkce.Add(oid, nfunkce);
            nfunkce.Nazev = GetRowValue<string>(row, "nazev");
            uow.CommitChanges();
        }
    }

    /// <summary>
    /// Same pattern for ZdrojZiskaniFirmy. The map it fills is read by ImportFirem through the
    /// Zdroj column.
    /// </summary>
    public static void ImportZdroju()
    {
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM ZdrojZiskaniFirmy", con);
        DataTable dt = new();
        da.Fill(dt);
        foreach (DataRow row in dt.Rows)
        {

            int oid = (int)row["OID"];
            var zdroj = new ZdrojZiskaniSubjektu(uow);
            zdroje.Add(oid, zdroj);
            zdroj.Nazev = GetRowValue<string>(row, "nazev");
            uow.CommitChanges();
        }
    }

    /// <summary>
    /// Same pattern for TypFirmy. The map it fills is read by ImportFirem through the Typ1 column.
    /// </summary>
    public static void ImportTypu()
    {
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM TypFirmy", con);
        DataTable dt = new();
        da.Fill(dt);
        foreach (DataRow row in dt.Rows)
        {

            int oid = (int)row["OID"];
            var typ = new TypSubjektu(uow);
            typy.Add(oid, typ);
            typ.Nazev = GetRowValue<string>(row, "nazev");
            uow.CommitChanges();
        }
    }


    /// <summary>
    /// Holds each category and its parent's source OID until VytvorStromKategorii resolves them.
    /// </summary>
    private static Dictionary<KategorieSubjektu, int> Parents = new();
    /// <summary>
    /// Parents are resolved only after every category exists. A child row that comes before its
    /// parent row still works: a category with NadKategorie 5 gets the category created for OID 5,
    /// whichever row came first.
    /// </summary>
    public static void VytvorStromKategorii()
    {
        foreach (var parent in Parents)
        {
            parent.Key.Parent = kategorie.Find(parent.Value);
        }
        uow.CommitChanges();
    }

    /// <summary>
    /// Creates one category per KategorieFirmy row and maps it by OID. The parent link is deferred
    /// to VytvorStromKategorii.
    /// </summary>
    public static void ImportKategorii()
    {
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM KategorieFirmy", con);
        DataTable dt = new();
        da.Fill(dt);
        foreach (DataRow row in dt.Rows)
        {

            int oid = (int)row["OID"];
            var kat = new KategorieSubjektu(uow);
            kategorie.Add(oid, kat);
            // A NULL NadKategorie adds no entry, so that category keeps no Parent and stays a
            // root.
            if (row["NadKategorie"] != DBNull.Value)
                Parents.Add(kat, GetRowValue<int>(row, "NadKategorie"));
            kat.Nazev = GetRowValue<string>(row, "nazev");
            uow.CommitChanges();
        }
    }

    /// <summary>
    /// Needs kategorie, firmy, osoby and pobocky to be filled, so it runs after the other imports
    /// in the same process. Keys that do not resolve produce no link.
    /// </summary>
    [GodFunction]
    public static void ImportVazebKategorii()
    {


        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM KontaktKategorie", con);
        DataTable dt = new();
        da.Fill(dt);
        foreach (DataRow row in dt.Rows)
        {

            KategorieSubjektu cat = null;
            // One source row can create up to three links, one each for its Firma, Osoba and
            // Pobocka columns when they resolve.
            if (row["Kategorie"] != DBNull.Value)
            {
                cat = kategorie.Find((int)row["Kategorie"]);
                if (cat is not null)
                {
                    if (row["Firma"] != DBNull.Value && firmy.TryGetValue((string)row["Firma"], out Firma firma))
                    {
                        var vazba = new VazbaSubjektKategorie(uow);
                        vazba.Kategorie = cat;
                        vazba.Subjekt = firma;
                    }
                    if (row["Osoba"] != DBNull.Value && osoby.TryGetValue((int)row["Osoba"], out Osoba osoba))
                    {
                        var vazba = new VazbaSubjektKategorie(uow);
                        vazba.Kategorie = cat;
                        vazba.Subjekt = osoba;
                    }
                    if (row["Pobocka"] != DBNull.Value && pobocky.TryGetValue((int)row["Pobocka"], out Pobocka pobocka))
                    {
                        var vazba = new VazbaSubjektKategorie(uow);
                        vazba.Kategorie = cat;
                        vazba.Subjekt = pobocka;
                    }
                }
            }
            // Commits on every row, including rows that created no link.
            uow.CommitChanges();
        }
    }

    /// <summary>
    /// Imports persons from o0c1e, links each to its company with a function and position, and sets
    /// it as contact person on companies that named its radekid.
    /// </summary>
    [GodFunction]
    public static void ImportOsob()
    {
        SqlConnection con = new();
        var connectionString = DejYpsilonConnectionString();
        con.ConnectionString = connectionString;
        con.Open();
        SqlDataAdapter da = new("SELECT * FROM o0c1e", con);
        DataTable dt = new();
        da.Fill(dt);

        var kontaktniTelefon = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_1);
        var kontaktniMobil = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_2);
        var kontaktniEmail = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Email);
        var kontaktniWeb = uow.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Www);


        foreach (DataRow row in dt.Rows)
        {
            int oid = (int)row["radekid"];
            var osoba = new Osoba(uow);
            osoby.Add(oid, osoba);

            osoba.Jmeno = GetRowValue<string>(row, "jmeno");
            osoba.Prijmeni = GetRowValue<string>(row, "prijmeni");
            osoba.Titul = GetRowValue<string>(row, "titul");
            // A NULL birth date gives default(DateTime), which is 0001-01-01, because GetRowValue
            // returns the default on a type mismatch.
            osoba.DatumNarozeni = GetRowValue<DateTime>(row, "DatumNarozeni");

            if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "RtfPoznamka")))
            {
                var poznamky = osoba.Poznamky;
                var pozn = new Poznamka(uow)
                {
                    Datum = DateTime.Now,
                    Telo = GetRowValue<string>(row, "RtfPoznamka").ConvertRTF2HTMLString()
                };
                poznamky.Add(pozn);
            }

            if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "e_mail")))
            {
                var kont = new ElektronickaAdresa(uow) { Email = GetRowValue<string>(row, "e_mail") };
                kont.Kategorie.Add(kontaktniEmail);
                osoba.KontaktyOsob.Add(kont);
            }

            if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "telefon")))
            {
                var kont = new Telefon(uow) { Cislo = GetRowValue<string>(row, "telefon") };
                kont.Kategorie.Add(kontaktniTelefon);
                osoba.KontaktyOsob.Add(kont);
            }

            if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "mobil")))
            {
                var kontakt = new Telefon(uow) { Cislo = GetRowValue<string>(row, "mobil") };
                kontakt.Kategorie.Add(kontaktniMobil);
                osoba.KontaktyOsob.Add(kontakt);
            }

            if (!string.IsNullOrWhiteSpace(GetRowValue<string>(row, "www")))
            {
                var kontakt = new WebovaStranka(uow) { Www = GetRowValue<string>(row, "www") };
                kontakt.Kategorie.Add(kontaktniWeb);
                osoba.KontaktyOsob.Add(kontakt);
            }
            // The Firma column holds the company's ico, the key used in firmy.
            String oidfirmy = GetRowValue<String>(row, "Firma");
            if (!string.IsNullOrWhiteSpace(oidfirmy) && firmy.TryGetValue(oidfirmy, out Firma firma))
            {

                FunkceOsoby func = null;
                // Funkce1 is a numeric code resolved through funkce, while the text column Funkce
                // is stored as Pozice on the link.
                if (row["Funkce1"] != DBNull.Value) { func = funkce.Find(GetRowValue<int>(row, "Funkce1")); }
                osoba.Vazby.Add(new VazbaOsoby(uow) { Nadsubjekt = firma, Funkce = func, Pozice = GetRowValue<string>(row, "Funkce") });
            }
            // Example: a company and a branch both had Osoba 42. When the person with radekid 42
            // is imported, only the company gets KontaktniOsoba, because the branch fails the
            // Firma type test.
            if (kontaktniosoby.TryGetValue(oid, out var colfirmy))
            {
                foreach (var firm in colfirmy)
                {
                    if (firm is Firma firmppap)
                    {
                        firmppap.KontaktniOsoba = osoba;
                    }
                }
            }

            uow.CommitChanges();
        }
    }

    /// <summary>
    /// Returns the cell only when it already has type T, and returns default otherwise. DBNull
    /// gives null for string and 0 for int, and a boxed short read as int also gives 0, because no
    /// conversion is attempted.
    /// </summary>
    public static T GetRowValue<T>(DataRow row, String column)
    {
        var value = row[column];
        if (value is T t)
        {
            return t;
        }
        return default;
    }

}
