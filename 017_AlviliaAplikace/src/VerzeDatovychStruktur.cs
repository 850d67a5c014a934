/*
 * Keeps the database's data version in a single persistent row and runs the schema and data
 * upgrades needed when a newer program meets older data. Verze reads that row once per process
 * through its own session and caches the result. VerzeDat parses the stored string and falls back
 * to 0.0.0.0. PredZmenouVerzeDat runs SQL steps gated by version thresholds, so it must see the
 * old version. PoZmeneVerzeDat then overwrites it with the program version and clears the
 * in-progress flag, which closes those gates for later runs. The remaining static members build
 * dialect-specific SQL for one later step, add reference rows only when they are missing, and
 * refresh serializations.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System.Xml.Linq;
using System.Xml.Serialization;
using Torravio.Framework;
using Torravio.Shared;
using Torravio.Model;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
    [DataInfo("Verze datových struktur")]
    public class VerzeDatovychStruktur : DatovyObjekt
    {
        /// <summary>
        /// Process-wide cache behind Verze. No member here resets it, so a version written later by
        /// PoZmeneVerzeDat is not seen through Verze in the same process.
        /// </summary>
        static System.Version _Verze;

        public VerzeDatovychStruktur(Session session) : base(session)
        {
        }

        public static Version Verze
        {
            get
            {
                // Null only before the first read. VerzeDat never returns null, so after one call
                // the database is not queried again.
                if (_Verze == null)
                {
                    using (Session session = SupervisorCore.GetSession())
                    {
                        VerzeDatovychStruktur sadatoch = session.Query<VerzeDatovychStruktur>().FirstOrDefault();
                        // With no stored row, a new unsaved object stands in. Its CisloVerze is
                        // null, so the cached version becomes 0.0.0.0.
                        if (sadatoch == null)
                            sadatoch = new VerzeDatovychStruktur(session);
                        // Attaches missing type metadata to an existing GUID record and saves only
                        // that record; the version row itself is not saved here.
                        if (sadatoch.GUID != null && sadatoch.GUID.DataInfo == null)
                        {
                            sadatoch.GUID.DataInfo = SupervisorKlasikCore.DejDataInfo(typeof(VerzeDatovychStruktur), sadatoch.Session);
                            sadatoch.GUID.Save();
                        }
                        _Verze = sadatoch.VerzeDat;

                    }
                }
                return _Verze;
            }
        }

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        string _CisloVerze;

        /// <summary>
        /// Persisted text form of the data version. VerzeDat both parses and writes it, so any text
        /// Version.TryParse rejects reads back as 0.0.0.0.
        /// </summary>
        [AXBindableAttribute(nameof(Verze))]
        public string CisloVerze
        {
            get
            {
                return GetMemberValue<string>(nameof(CisloVerze), ref _CisloVerze);
            }

            set
            {
                SetMemberValue(nameof(CisloVerze), value, ref _CisloVerze);
            }
        }
        bool _ProbihaZmenaVerzi;

        /// <summary>
        /// Persisted in-progress marker for a version change; PoZmeneVerzeDat clears it when it
        /// stores the new version.
        /// </summary>
        [AXBindableAttribute(nameof(ProbihaZmenaVerzi))]
        public bool ProbihaZmenaVerzi
        {
            get
            {
                return GetMemberValue<bool>(nameof(ProbihaZmenaVerzi), ref _ProbihaZmenaVerzi);
            }

            set
            {
                SetMemberValue<bool>(nameof(ProbihaZmenaVerzi), value, ref _ProbihaZmenaVerzi);
            }
        }

        /// <summary>
        /// A typed view of CisloVerze that is not stored itself. Example: "21.9.15.1000" reads as
        /// 21.9.15.1000, while null, empty or "abc" read as 0.0.0.0.
        /// </summary>
        [NonPersistent]
        public System.Version VerzeDat
        {
            get
            {
                System.Version i;
                if (Version.TryParse(CisloVerze, out i))
                    return i;
                return new System.Version(0, 0, 0, 0);
            }

            set
            {
                // Version.ToString writes only the defined parts, so new Version(1, 2) is stored
                // as "1.2" and reads back with Build and Revision -1, which compares below
                // 1.2.0.0. Assigning null throws NullReferenceException.
                CisloVerze = value.ToString();
            }
        }


        /// <summary>
        /// Not stored; it returns the running application's version on every read.
        /// </summary>
        [NonPersistent]
        public System.Version VerzeProgramu
        {
            get
            {
                return SupervisorCore.ApplicationVersion;
            }
        }


        /// <summary>
        /// Runs the one-time schema steps whose threshold the stored data version has not yet
        /// passed, in ascending version order. With data version Major 0 (no recorded version)
        /// nothing runs. The SQL goes through the passed session, not the locally opened ones.
        /// Always returns true.
        /// </summary>
        /// <summary>
        /// Po změně datových struktur zapíše verzi programu jako verzi dat (řádek verze, nový při jeho chybění).
        /// </summary>
        public static bool PoZmeneVerzeDat(Session session, System.Version verzeDat, System.Version verzeProgramu)
        {
            // Takes the first row, or creates one when the table is empty, so repeated calls
            // update the same row instead of adding rows.
            var zaznam = session.Query<VerzeDatovychStruktur>().FirstOrDefault() ?? new VerzeDatovychStruktur(session);
            // Stores the program version, so on the next start every gate in PredZmenouVerzeDat
            // whose threshold that version has reached stays closed.
            zaznam.VerzeDat = verzeProgramu;
            zaznam.ProbihaZmenaVerzi = false;
            zaznam.Save();
            (session as UnitOfWork)?.CommitChanges();
            return true;
        }

        public static bool PredZmenouVerzeDat(Session session, System.Version verzeDat, System.Version verzeProgramu)
        {
            if (verzeDat.Major != 0)
            {

                if (verzeDat <= new System.Version(1, 1, 5218, 35788))
                {
                    using (Session ses = SupervisorCore.GetSession())
                    {
                    }
                }

                if (verzeDat <= new System.Version(1, 1, 5196, 25959))
                {
                    using (Session ses = SupervisorCore.GetSession())
                    {
                    }
                }

                if (verzeDat <= new System.Version(1, 2, 0, 0))
                {
                    using (Session ses = SupervisorCore.GetSession())
                    {
                        // These statements have no try, so any failure propagates out of the
                        // method and every later step is skipped.
                        session.ExecuteNonQuery("ALTER TABLE SkupinaDPH DROP COLUMN NakupProdej");
                        session.ExecuteNonQuery("ALTER TABLE SkupinaDPH DROP COLUMN MistoPlneni");
                        session.ExecuteNonQuery("ALTER TABLE SkupinaDPH DROP COLUMN Nabizet");

                    }

                }


                if (verzeDat <= new System.Version(1, 2, 0, 0))
                {
                    using (Session ses = SupervisorCore.GetSession())
                    {
                        // The foreign keys and indexes are dropped before the primary key is
                        // replaced. The key is recreated under its new name before sp_rename
                        // renames the table.
                        session.ExecuteNonQuery("ALTER TABLE dbo.VykazPrace DROP CONSTRAINT FK_VykazPrace_Smena");
                        session.ExecuteNonQuery("ALTER TABLE dbo.VykazPrace\tDROP CONSTRAINT FK_VykazPrace_Aktivita");
                        session.ExecuteNonQuery("ALTER TABLE dbo.VykazPrace DROP CONSTRAINT FK_VykazPrace_Oid");

                        session.ExecuteNonQuery("DROP INDEX iSmena_VykazPrace ON dbo.VykazPrace");
                        session.ExecuteNonQuery("DROP INDEX iAktivita_VykazPrace ON dbo.VykazPrace");


                        session.ExecuteNonQuery("ALTER TABLE dbo.VykazPrace DROP CONSTRAINT PK_VykazPrace");
                        session.ExecuteNonQuery("ALTER TABLE dbo.VykazPrace ADD CONSTRAINT\tPK_PohybPrace PRIMARY KEY CLUSTERED (Oid) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
                        session.ExecuteNonQuery("EXEC sp_rename 'VykazPrace', 'PohybPrace';");

                        // After the rename, the metadata rows that name the table and the
                        // persistent type are rewritten, so lookups by name find PohybPrace
                        // instead of VykazPrace.
                        session.ExecuteNonQuery("UPDATE dbo.DataInfo\tSET name='PohybPrace' where name='VykazPrace'");
                        session.ExecuteNonQuery("UPDATE dbo.XPObjectType\tSET TypeName='Klasik.Aplikace.PohybPrace' where TypeName='Klasik.Aplikace.VykazPrace'");

                        // Drops the PrekazkaVPraci table, then deletes its rows in produkt and
                        // AXGUID, which are found through the XPObjectType entry carrying its type
                        // name.
                        session.ExecuteNonQuery("drop table PrekazkaVPraci");
                        session.ExecuteNonQuery("delete from produkt where Produkt.ObjectType in (select XPObjectType.OID from XPObjectType where TypeName='Klasik.Aplikace.PrekazkaVPraci' )");
                        session.ExecuteNonQuery("delete from AXGUID where AXGUID.DataInfo in (select DataInfo.OID from DataInfo join XPObjectType on XPObjectType.OID=DataInfo.XPObjectType where TypeName='Klasik.Aplikace.PrekazkaVPraci' )");





                    }

                }

                if (verzeDat <= new System.Version(2, 10, 58, 0))
                {
                    using (Session ses = SupervisorCore.GetSession())
                    {
                        // A plain DROP TABLE: if the table is already gone it fails, and the error
                        // propagates.
                        session.ExecuteNonQuery("DROP TABLE [dbo].[BankovniUcet]");
                    }

                }


                if (verzeDat > new System.Version(16, 0, 0, 0) && verzeDat <= new System.Version(16, 2, 6053, 22000))
                {
                    _ = SupervisorCore.DatabaseType;
                }

                if (verzeDat < new System.Version(21, 9, 15, 1000) && verzeProgramu >= new System.Version(21, 9, 15, 1000))
                {
                    try
                    {
                        // Index removal is best effort. The metadata change and the drop share one
                        // try, so if the metadata lookup throws, the drop is skipped too and the
                        // error is ignored.
                        if (((XPTypeInfo)session.GetClassInfo<Doklad>().GetMember("Cislo")).HasAttribute(typeof(IndexedAttribute)))
                            ((XPTypeInfo)session.GetClassInfo<Doklad>().GetMember("Cislo")).RemoveAttribute(typeof(IndexedAttribute));
                        session.ExecuteNonQuery("drop index iCisloRada_Doklad on doklad");
                    }
                    catch
                    {
                    }

                    // The columns are widened to bigint without a try, so an error here
                    // propagates. SQL Server refuses to change the type of a column an index still
                    // uses, which is why the index drops come first.
                    session.ExecuteNonQuery("alter table doklad alter column cislo bigint");
                    session.ExecuteNonQuery("alter table radadokladu alter column cislood bigint");
                    session.ExecuteNonQuery("alter table radadokladu alter column cislodo bigint");
                    session.ExecuteNonQuery("alter table radadokladu alter column cislomax bigint");
                    try
                    {
                        // Has its own try, so a missing index does not stop the widening of
                        // blokovanecislodokladu.cislo that follows.
                        session.ExecuteNonQuery("drop index iRadaCislo_BlokovaneCisloDokladu on blokovanecislodokladu");
                    }
                    catch
                    {
                    }

                    session.ExecuteNonQuery("alter table blokovanecislodokladu alter column cislo bigint");

                    session.ExecuteNonQuery("alter table zakazka alter column cislo bigint");

                }

                // Deletes rows of both tables where either listed reference column is null. Like
                // the bigint step, it needs both the data condition and the program condition.
                if (verzeDat < new System.Version(21, 12, 9, 1000) && verzeProgramu >= new System.Version(21, 12, 9, 1000))
                {
                    session.ExecuteNonQuery("DELETE FROM NettocenaProSubjekt where subjekt is null or produkt is null");
                    session.ExecuteNonQuery("DELETE FROM SlevaProSubjekt where subjekt is null or SkupinaSlevy is null");
                }

                // Only the data version is checked here. The IF NOT EXISTS guard makes the
                // statement repeatable, and any error is ignored.
                if (verzeDat < new System.Version(23, 5, 12, 800))
                {
                    try
                    {
                        session.ExecuteNonQuery(@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'Automatizace')
BEGIN
EXEC('CREATE SCHEMA Automatizace')
END");
                    }
                    catch
                    {
                    }
                }
                // Each constraint drop has its own try, so a missing first constraint does not
                // keep the second from being dropped.
                if (verzeDat < new System.Version(24, 9, 30, 2300))
                {
                    try
                    {
                        session.ExecuteNonQuery(" ALTER TABLE RadekZapujcky DROP CONSTRAINT[FK_RadekZapujcky_ProtokolZapujceni]");
                    }
                    catch
                    {
                    }
                    try
                    {
                        session.ExecuteNonQuery(" ALTER TABLE RadekZapujcky DROP CONSTRAINT[FK_RadekZapujcky_ProtokolVraceni]");
                    }
                    catch
                    {
                    }

                }

                if (verzeDat < new System.Version(25, 12, 4, 820))
                {
                    try
                    {
                        // Each drop is guarded by a sys.foreign_keys lookup on name and parent
                        // table, so constraints already gone are skipped instead of failing. The
                        // following update is in the same try and is skipped if this batch throws.
                        // It replaces each Zakazka.ZodpovednaOsoba with the Osoba of the
                        // Zamestnanec whose Oid it held, or NULL when none matches. It is not
                        // repeatable, so only the version gate keeps it from running twice.
                        session.ExecuteNonQuery(@"
IF EXISTS (
    SELECT 1 
    FROM sys.foreign_keys 
    WHERE name = 'FK_VadyZakazky_ZodpovednaOsoba'
      AND parent_object_id = OBJECT_ID('dbo.VadyZakazky')
)
    ALTER TABLE dbo.VadyZakazky DROP CONSTRAINT [FK_VadyZakazky_ZodpovednaOsoba];

IF EXISTS (
    SELECT 1 
    FROM sys.foreign_keys 
    WHERE name = 'FK_Reklamace_ZodpovednaOsoba'
      AND parent_object_id = OBJECT_ID('dbo.Reklamace')
)
    ALTER TABLE dbo.Reklamace DROP CONSTRAINT [FK_Reklamace_ZodpovednaOsoba];

IF EXISTS (
    SELECT 1 
    FROM sys.foreign_keys 
    WHERE name = 'FK_Zakazka_ZodpovednaOsoba'
      AND parent_object_id = OBJECT_ID('dbo.Zakazka')
)
    ALTER TABLE dbo.Zakazka DROP CONSTRAINT [FK_Zakazka_ZodpovednaOsoba];

IF EXISTS (
    SELECT 1 
    FROM sys.foreign_keys 
    WHERE name = 'FK_EshopObjednavka_Doklad'
      AND parent_object_id = OBJECT_ID('dbo.EshopObjednavka')
)
    ALTER TABLE dbo.EshopObjednavka DROP CONSTRAINT [FK_EshopObjednavka_Doklad];

IF EXISTS (
    SELECT 1 
    FROM sys.foreign_keys 
    WHERE name = 'FK_RadekZapujcky_ProtokolVraceniZapujcky'
      AND parent_object_id = OBJECT_ID('dbo.RadekZapujcky')
)
    ALTER TABLE dbo.RadekZapujcky DROP CONSTRAINT [FK_RadekZapujcky_ProtokolVraceniZapujcky];
");
                        //now update values

                        session.ExecuteNonQuery("update Zakazka set ZodpovednaOsoba =  (Select Osoba from Zamestnanec where Zamestnanec.Oid = Zakazka.ZodpovednaOsoba)");

                    }
                    catch (Exception)
                    {
                        // A failure in the batch or the update only shows this dialog. The method
                        // continues and still returns true.
                        SupervisorCore.ShowDialogMessage("Chyba při dropu FK constraint při změně zodpovědné osoby u zakazka, vadyZakazky, reklamace a protokolu vraceni", "Aktualizace datových struktur");
                    }
                }
            }
            return true;
        }

        internal static readonly System.Version VerzePresunuKanaluVyzvy = new(26, 9, 29, 1000);

        internal static bool MaPresunoutKanalyVyzvy(System.Version verzeDat, System.Version verzeProgramu)
        {
            return verzeDat < VerzePresunuKanaluVyzvy && verzeProgramu >= VerzePresunuKanaluVyzvy;
        }

        /// <summary>
        /// Returns SQL that copies OdesilatVyzvuEmailem and OdesilatVyzvuSMS from
        /// SablonaObjednavkaDosla into the SablonaDokladu row with the same Oid. The copy runs only
        /// if both source columns exist, and rows without a match are left unchanged. Database
        /// types other than the four listed throw NotSupportedException.
        /// </summary>
        internal static string DejSqlProPresunKanaluVyzvy(SupervisorCore.AXDatabaseTypeEnum typDatabaze)
        {
            if (typDatabaze == SupervisorCore.AXDatabaseTypeEnum.PostgreSQL ||
                typDatabaze == SupervisorCore.AXDatabaseTypeEnum.ZeroDeploy)
            {
                // PostgreSQL form: the names are lowercase to match how unquoted identifiers are
                // folded, and the check sits in a DO block because plain SQL has no IF.
                return @"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_name = 'sablonaobjednavkadosla' AND column_name = 'odesilatvyzvuemailem'
    ) AND EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_name = 'sablonaobjednavkadosla' AND column_name = 'odesilatvyzvusms'
    ) THEN
        UPDATE sablonadokladu AS cil
        SET odesilatvyzvuemailem = zdroj.odesilatvyzvuemailem,
            odesilatvyzvusms = zdroj.odesilatvyzvusms
        FROM sablonaobjednavkadosla AS zdroj
        WHERE zdroj.oid = cil.oid;
    END IF;
END $$;";
            }

            if (typDatabaze == SupervisorCore.AXDatabaseTypeEnum.SQLServer ||
                typDatabaze == SupervisorCore.AXDatabaseTypeEnum.NET2DL)
            {
                // SQL Server form: the UPDATE runs through sp_executesql, so it is compiled only
                // after COL_LENGTH confirms both columns. Naming a missing column directly in the
                // batch would fail at compile time.
                return @"
IF COL_LENGTH(N'dbo.SablonaObjednavkaDosla', N'OdesilatVyzvuEmailem') IS NOT NULL
   AND COL_LENGTH(N'dbo.SablonaObjednavkaDosla', N'OdesilatVyzvuSMS') IS NOT NULL
BEGIN
    EXEC sys.sp_executesql N'
    UPDATE cil
    SET cil.OdesilatVyzvuEmailem = zdroj.OdesilatVyzvuEmailem,
        cil.OdesilatVyzvuSMS = zdroj.OdesilatVyzvuSMS
    FROM dbo.SablonaDokladu AS cil
    INNER JOIN dbo.SablonaObjednavkaDosla AS zdroj ON zdroj.Oid = cil.Oid;';
END";
            }

            throw new NotSupportedException($"Databázový typ {typDatabaze} není pro migraci komunikačních kanálů podporovaný.");
        }

        /// <summary>
        /// Acts on rows with no Zeme and a PlatnaDo in year 9999. Rate 10 rows are closed at
        /// 2023-12-31. Each rate 15 row is also closed there and gets a rate 12 successor valid
        /// from 2024-01-01 to 9999-12-31, with every "15" in Kod and Zkratka replaced by "12".
        /// Example: Kod "NES15" whose Text contains "Nákup zboží v EU" becomes "NEZ15", and its
        /// successor becomes "NEZ12". Closed rows no longer match the year 9999 filter and
        /// successors have rate 12, so a second call changes nothing.
        /// </summary>
        private static void UpravSKupinyDPHpro2024(Session session)
        {
            XPQuery<SkupinaDPH> qSkupinaDPH = session.Query<SkupinaDPH>();


            foreach (SkupinaDPH s in qSkupinaDPH.Where(x => x.Zeme == null && x.Sazba == 10 && x.PlatnaDo.Year == 9999))
            {
                if (s.Kod == "NES10" && s.Text.Contains("Nákup zboží v EU"))
                    s.Kod = "NEZ10";

                s.PlatnaDo = new System.DateTime(2023, 12, 31);
                s.Save();
            }

            foreach (SkupinaDPH s in qSkupinaDPH.Where(x => x.Zeme == null && x.Sazba == 15 && x.PlatnaDo.Year == 9999))
            {
                if (s.Kod == "NES15" && s.Text.Contains("Nákup zboží v EU"))
                    s.Kod = "NEZ15";

                // The successor is created in the query's session and cloned after the Kod rename,
                // then given its own rate, codes and dates. A null Zkratka makes the Replace call
                // throw.
                SkupinaDPH sd = new SkupinaDPH(qSkupinaDPH.Session);
                s.CloneMe(sd);
                s.PlatnaDo = new System.DateTime(2023, 12, 31);
                s.Save();

                sd.Sazba = 12;
                string kod = s.Kod.Replace("15", "12");
                string zkr = s.Zkratka.Replace("15", "12");
                sd.Kod = kod;
                sd.Zkratka = zkr;
                sd.PlatnaOd = new System.DateTime(2024, 01, 01);
                sd.PlatnaDo = new System.DateTime(9999, 12, 31);
                sd.Save();
            }
        }


        /// <summary>
        /// Adds a holiday only when no item in the collection has exactly the same Datum, time
        /// included. The new item is saved and also added to the collection, so a repeated call in
        /// the same run finds it and adds nothing.
        /// </summary>
        private static void DoplnStatniSvatek(XPCollection<StatniSvatek> kolekce, System.DateTime datum, string nazev)
        {
            if (kolekce.FirstOrDefault(x => x.Datum == datum) == null)
            {
                StatniSvatek stsv = new StatniSvatek(kolekce.Session);
                stsv.Datum = datum;
                stsv.Nazev = nazev;
                stsv.Save();
                kolekce.Add(stsv);
            }
        }


        /// <summary>
        /// Uses the same add-if-missing pattern, keyed by Kod with a case-sensitive comparison. The
        /// check sees only what the passed collection holds.
        /// </summary>
        private static void DoplnDruhDuchodu(XPCollection<DruhDuchodu> kolekce, string kod, string nazev)
        {
            if (kolekce.FirstOrDefault(x => x.Kod == kod) == null)
            {
                DruhDuchodu stsv = new DruhDuchodu(kolekce.Session);
                stsv.Kod = kod;
                stsv.Nazev = nazev;
                stsv.Save();
                kolekce.Add(stsv);
            }
        }

        /// <summary>
        /// An existing Kod is left as it is, so a different nazev for a code already present is
        /// never applied.
        /// </summary>
        private static void DoplnDuvodUkonceniPracovnihoPomeru(XPCollection<DuvodUkonceniPracovnihoPomeru> kolekce, string kod, string nazev)
        {
            if (kolekce.FirstOrDefault(x => x.Kod == kod) == null)
            {
                DuvodUkonceniPracovnihoPomeru stsv = new DuvodUkonceniPracovnihoPomeru(kolekce.Session);
                stsv.Kod = kod;
                stsv.Nazev = nazev;
                stsv.Save();
                kolekce.Add(stsv);
            }
        }


        /// <summary>
        /// Keyed by Kod like the other helpers. Poznamka receives the name of the enum member
        /// passed as druh.
        /// </summary>
        private static void DoplnZdravotniProhlidku(XPCollection<ZdravotniProhlidka> kolekce, string kod, ZdravotniProhlidka.DruhZdravotniProhlidkyEnum druh, int platnost, int upozorneni)
        {
            if (kolekce.FirstOrDefault(x => x.Kod == kod) == null)
            {
                ZdravotniProhlidka s = new ZdravotniProhlidka(kolekce.Session);
                s.Kod = kod;
                s.DruhProhlidky = druh;
                s.PlatnostMesicu = platnost;
                s.UpozorneniDny = upozorneni;
                s.Poznamka = druh.ToString();
                s.Save();
                kolekce.Add(s);
            }
        }


        /// <summary>
        /// Also stores Popis. As with the other helpers, a matching Kod keeps its old Nazev and
        /// Popis.
        /// </summary>
        private static void DoplnKlasifikaciVzdelani(XPCollection<KlasifikaceVzdelani> kolekce, string kod, string nazev, string popis)
        {
            if (kolekce.FirstOrDefault(x => x.Kod == kod) == null)
            {
                KlasifikaceVzdelani stsv = new KlasifikaceVzdelani(kolekce.Session);
                stsv.Kod = kod;
                stsv.Nazev = nazev;
                stsv.Popis = popis;
                stsv.Save();
                kolekce.Add(stsv);
            }
        }

        [Api]
        public static void AktualizujSestaveni(Version verzeDat)
        {
            // While an API connection is up, the call is forwarded by name with the same argument
            // and nothing runs locally.
            if (API.IsConnected)
            {
                API.GET(nameof(AktualizujSestaveni), verzeDat);
                return;
            }

            // Skipped when the database name contains "nebe" in any letter case. A null name makes
            // the test null != true, which is true, so the update runs.
            if (SupervisorCore.DatabaseName?.ToLower().Contains("nebe") != true)
            {
                // The mode flag is raised only around the download. If the download throws, the
                // reset below is not reached and the flag stays true.
                Serializace.RezimAktualizaceSestavenich = true;
                // Outside a programmer run the download always happens; in a programmer run it
                // needs a yes in the dialog.
                if (!SupervisorCore.IsRunByProgrammer || SupervisorCore.ShowDialogMessage("Chceš stáhnout serializace z nebe?", "Dotaz", SupervisorCore.AXDialogButtons.yesNo) == SupervisorCore.AXDialogResultEnum.yes)
                    Serializace.AktualizujSerializaceZAzure(verzeDat);
                Serializace.RezimAktualizaceSestavenich = false;

            }
        }

        public void OnAsyncOperationCompleted(bool canceled)
        {
        }

        /// <summary>
        /// Always false; the setter discards its value.
        /// </summary>
        [NonPersistent]
        public bool IsCancelAsynOperationPending
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Static, so it is one flag for the whole process and is not stored, unlike the per-row
        /// ProbihaZmenaVerzi.
        /// </summary>
        public static bool ProbihaZmenaDatabazovychStruktur
        {
            get; set;
        }

    }
}
