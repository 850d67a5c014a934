/*
 * Drives application startup: connecting to the configured database server, optionally creating a
 * new database with an administrator account, then logging a user in, upgrading data structures
 * when the stored data version is older than the program version, and loading settings and the
 * main form. SpustFrameworkUzivateleAsync is the main path. It calls SpojSeSDatabaziVRezimu
 * repeatedly to switch between connections that may change the schema and ones that may not, uses
 * AktualizujStruktury for upgrades, and reports each stage on a splash screen. Startup also writes
 * process-wide state such as the user library name and the saved settings. NastaveniPrihlaseni is
 * a separate holder for one login profile.
 */
using Alvilia.Aplikace;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo.DB;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.Xpo;
using Torravio.Framework.Core;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraPrinting;
using Torravio.Win;

using Alvilia.Win.Properties;
using System.Threading;
using DevExpress.XtraSplashScreen;
using Alvilia.Komunikace;

namespace Alvilia.Win
{
    public class PomocnikSpousteniSystemu
    {
        /// <summary>
        /// uložení nastavení s retry mechanismem pro race condition z paralelních instancí
        /// </summary>
        public static void SaveSettings()
        {
            // Failures on attempts 1 and 2 are caught and followed by waits of 200 ms and then 400
            // ms. On attempt 3 the filter is false, so that exception propagates to the caller.
            for (int pokus = 1; pokus <= 3; pokus++)
            {
                try
                {
                    Settings.Default.Save();
                    return;
                }
                catch (Exception) when (pokus < 3)
                {
                    System.Threading.Thread.Sleep(200 * pokus);
                }
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// A password equal to this value sends SpustFrameworkUzivateleAsync down the forced
        /// schema-update path before the normal connection.
        /// </summary>
        public const string HesloKVynuceniAktualizaceSchema = "31415926535";

        /// <summary>
        /// Holds the main form only after a successful start that produced one; otherwise it stays
        /// null.
        /// </summary>
        public Form FormKZobrazeni;


        /// <summary>
        /// Passing a parent or close=true first closes any open splash. A new splash is then shown
        /// (owned by parent when given) whenever none is visible, and the text is sent to it. Every
        /// exception is swallowed, so progress reporting cannot abort startup.
        /// </summary>
        private void ReportProgress(string text, Form parent = null, bool close = false)
        {
            try
            {
                if (parent != null || close)
                {
                    SplashScreenManager.CloseForm();
                }

                if (SplashScreenManager.Default == null || !SplashScreenManager.Default.IsSplashFormVisible)
                {
                    if (parent == null)
                    {
                        SplashScreenManager.ShowForm(typeof(FormNabihaniSystemu));
                    }
                    else
                    {
                        SplashScreenManager.ShowForm(parent, typeof(FormNabihaniSystemu));
                    }
                }
                SplashScreenManager.Default?.SendCommand(FormNabihaniSystemu.SplashScreenCommand.hlaska, text);
            }
            catch
            { }
        }

        public string server { get; set; }
        public string databaze { get; set; }
        public string typServru { get; set; }
        
        public string knihovna { get; set; }

        public PomocnikSpousteniSystemu(string typservru, string server, string databaze, string knihovna)
        {
            typServru = typservru;
            this.server = server;
            this.databaze = databaze;  

            // Blank or whitespace library names are normalised to null before being stored.
            if (string.IsNullOrWhiteSpace(knihovna)) 
            {
                knihovna = null;
            }
            this.knihovna = knihovna;
            
            // The library name also goes into static framework state, so it affects the whole
            // process, not just this instance.
            SupervisorKlasikCore.JmenoUzivatelskeKnihovny = knihovna;
        }


        /// <summary>
        /// I - Zcela čistě provede úvodní připojení do databáze.
        /// </summary>
        public void SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption autoCreationOption, string uzivatel, string heslo, 
            string jmenoAuth = null, string hesloAuth = null, string token = null, string elasticPoolName = null)
        {            
            // The licence is reloaded only for plain connections that create nothing.
            if(autoCreationOption ==  DevExpress.Xpo.DB.AutoCreateOption.None)
            {
                LicenceUzivatele.NactiLicenciZnovu();
            }
            // No progress message is shown for DatabaseAndSchema, because ZalozDatabazi reports
            // its own progress.
            if (autoCreationOption != DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema)
            {
                ReportProgress("Připojuji se k databázi...");
            }
            // The server type is matched case-insensitively through ToUpper. An unmatched type
            // connects to nothing and raises no error, and a null type throws at ToUpper.
            if (typServru.ToUpper() == "MS SQL")
            {
                PlatformSuperVisor.ConnectToDatabase(AXDatabaseTypeEnum.MsSql, server, databaze, jmenoAuth, hesloAuth, autoCreationOption, null);
            }
            if (typServru.ToUpper() == "MS AZURE")
            {
                PlatformSuperVisor.ConnectToDatabase(AXDatabaseTypeEnum.Azure, server, databaze, jmenoAuth, hesloAuth, 
                    autoCreationOption, elasticPoolName);
            }
            if (typServru.ToUpper() == "SQL CE")
            {
                // SQL CE always connects with SchemaAlreadyExists, whatever option the caller
                // passed.
                PlatformSuperVisor.ConnectToDatabase(AXDatabaseTypeEnum.SqlCe, server, databaze, jmenoAuth, hesloAuth, AutoCreateOption.SchemaAlreadyExists, null);
            }
            if (typServru.ToUpper() == "POSTGRE SQL")
            {
                PlatformSuperVisor.ConnectToDatabase(AXDatabaseTypeEnum.PostgreSql, server, databaze, jmenoAuth, hesloAuth, 
                    autoCreationOption, null);
            }
            if (typServru.ToUpper() == "POSTGRE SQL HISTORICKÝ")
            {
                PlatformSuperVisor.ConnectToDatabase(AXDatabaseTypeEnum.PostgreSqlHistoricka, server, databaze, jmenoAuth, hesloAuth,
                    autoCreationOption, null);
            }
        }

        /// <summary>
        /// Metoda založení nové databáze. Pokud v databázi nejsou žádní uživatelé, aktualizuje datové schéma,
        /// založí roli "Administrátoři" s právem administrátor a aktualizuje DataInfo.
        /// </summary>
        public void ZalozDatabazi(string uzivatel, string heslo, string jmenoAuth = null, string hesloAuth = null, string elasticPoolName = null)
        {
            // Connects in DatabaseAndSchema mode and then opens a session with the same option.
            // Role and user seeding happens only when the Uzivatel table is empty, so on an
            // existing populated database nothing is added.
            SupervisorCore.Start();

            ReportProgress(SupervisorCore.Translate("Zakládám databázi..."));
            SpojSeSDatabaziVRezimu(AutoCreateOption.DatabaseAndSchema, uzivatel, heslo, jmenoAuth, hesloAuth, null, elasticPoolName);
            Session uow;
            XPDictionary XPDictionary10 = SupervisorCore.GetXPDictionary(false);
            // The session is cast to UnitOfWork for the commit, so GetSession2 must return a
            // UnitOfWork here.
            uow = SupervisorCore.GetSession2(null, AutoCreateOption.DatabaseAndSchema, XPDictionary10, true, "ZalozDatabazi");
            if (uow.Query<Uzivatel>().Count() == 0)
            {
                ReportProgress(SupervisorCore.Translate("Vytvářím indexy a metadata..."));
                SupervisorKlasikCore.UpdateDataSchema(uow);
                ReportProgress(SupervisorCore.Translate("Zakládám roli a uživatele") + uzivatel + " ...");
                var role = new Role(uow)
                {
                    Nazev = "Administrátoři",
                    JeAdministrator = true,
                    VychoziPravoKUloham = UzivatelskePravoKUloze.PravoKUlozeEnum.Vše,
                };
                role.Save();
                new Uzivatel(uow) { Name = uzivatel, Password = heslo, Role = role }.Save();
                ((UnitOfWork)uow).CommitChanges();
                // DataInfo is updated only after the role and user are committed.
                SupervisorKlasikCore.UpdateDataInfo(typeof(DataInfo));
            }
        }



        /// <summary>
        /// METODA OTEVŘENÍ  V REŽIMU POUZE ÚŽIVATELSKÁ ROLE.
        /// </summary>        
        public async Task<bool> SpustFrameworkUzivateleAsync(string uzivatel, string heslo, string token, string sestaveni,
            string jmenoAuth = null, string hesloAuth = null, string kodAuth = null, 
            bool zalozeni = false, string knihovna = null)
        {
            SupervisorCore.Start();            

            // The forced path connects in SchemaOnly mode, creates the Automatizace schema if it
            // is missing, updates registered classes, and only then continues like a normal start.
            if(heslo == HesloKVynuceniAktualizaceSchema) 
            {
                SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, uzivatel, heslo, jmenoAuth, hesloAuth, token, null);
                var xPDictionary10 = SupervisorCore.GetXPDictionary(false);
                using (var uow = SupervisorCore.GetSession2(null, DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, xPDictionary10, true, "SpustFrameworkUzivateleAsync"))
                {
                    // Zajistíme existenci schématu Automatizace
                    uow.ExecuteNonQuery(@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'Automatizace')
BEGIN
EXEC('CREATE SCHEMA Automatizace')
END");
                    AktualizaceSchematu.AktualizujRegistrovaneTridy(uow);
                }
            }
            else
            {
                // The normal start connects without allowing schema changes.
                SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, uzivatel, heslo, jmenoAuth, hesloAuth, token, null);
            }

            ReportProgress("načítám licenci...");

            try
            {
                // The value is read only to provoke an exception. If reading the licence fails,
                // the same schema repair as the forced path runs.
                var l = LicenceUzivatele.Licence;
            }
            catch (Exception)
            {
                SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, uzivatel, heslo, jmenoAuth, hesloAuth, token, null);
                var xPDictionary10 = SupervisorCore.GetXPDictionary(false);
                using (var uow = SupervisorCore.GetSession2(null, DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, xPDictionary10, true, "SpustFrameworkUzivateleAsync"))
                {
                    // Zajistíme existenci schématu Automatizace
                    uow.ExecuteNonQuery(@"IF NOT EXISTS (SELECT * FROM sys.schemas WHERE name = 'Automatizace')
BEGIN
EXEC('CREATE SCHEMA Automatizace')
END");
                    AktualizaceSchematu.AktualizujRegistrovaneTridy(uow);
                }
            }
            
            // Throws, and so ends startup, if the application assembly defines DatovyObjekt
            // subclasses.
            ZkontrolujKlasikAplikace();
            
            // With no licence the user gets a message and the method returns false. A failed login
            // also ends at the final return false, but without a message here.
            if (LicenceUzivatele.Licence != null)
            {
                ReportProgress("přihlašuji uživatele...");
                if (SupervisorCore.ApplicationSupervisor.Login(uzivatel, heslo))
                {
                    // Make sure we have an API token in IntegrationKey table
                    await IntegrationHelper.EnsureApiTokenAsync(API.TorravioApiUrl);

                    // close=true replaces the current splash with a fresh one.
                    ReportProgress("probíhá aktualizace datových struktur...", null,true);
                    var verzeDato = LicenceUzivatele.Licence?.VerzeDat;
                    // A missing data version, or 0.0 when not creating a new database, is treated
                    // as 15.9. For example, VerzeDat 0.0 with zalozeni=false becomes 15.9. With
                    // zalozeni=true it stays 0.0, and AktualizujStruktury then runs its
                    // initial-creation branch.
                    if (verzeDato==null || (verzeDato?.Major ==0 && verzeDato?.Minor == 0 && !zalozeni))
                        {verzeDato = new Version(15, 9);}
                    var verzeProgramu = SupervisorCore.ApplicationVersion;

                    // Version comparison works field by field, so data at 15.9 with the program at
                    // 16.0 triggers the upgrade.
                    if (verzeDato < verzeProgramu)
                    {                                               
                        // Ordinary runs upgrade without asking. Only programmer runs get a Yes/No
                        // prompt, and answering No skips the upgrade.
                        if (!SupervisorCore.IsRunByProgrammer || SupervisorCore.ShowDialogMessage("Mám provést aktualizaci datových struktur", "Dotaz", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                        {                                                    
                            // In ordinary runs, only a logged-in administrator role may upgrade.
                            // Anyone else sees the version mismatch and startup returns false.
                            if (!SupervisorCore.IsRunByProgrammer)
                            {
                                if(Role.RolePrihlasenehouzivatele is null || Role.RolePrihlasenehouzivatele?.JeAdministrator != true)
                                {
                                    SupervisorCore.ShowDialogMessage(string.Format("Verze programu {0} neodpovídá verzi dat {1} a vaše role nemá právo k reinstalaci datových strutkur.\r\n Kontaktujte svého systémového administrátora.", verzeProgramu, verzeDato), "");
                                    return false;
                                }
                            }

                            
                            SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, uzivatel, heslo, jmenoAuth, hesloAuth, token, null);
                            try
                            {
                                ReportProgress("aktualizuji datové struktury...");
                                PomocnikSpousteniSystemu.AktualizujStruktury(verzeDato, verzeProgramu);

                                ReportProgress("načítám nastavení aplikace...");
                                SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, uzivatel, heslo, jmenoAuth, hesloAuth, token, null);
                                Serializace.InicializaceSerializaci();
                                SupervisorKlasikCore.NactiDataInfos(true);

                                ReportProgress("probíhá aktualizace sestaveních...", null, true);
                                VerzeDatovychStruktur.AktualizujSestaveni(verzeDato);

                                var lic = LicenceUzivatele.Licence;
                                if (lic != null)
                                {
                                    // Storing the program version as the data version stops later
                                    // starts from repeating this upgrade.
                                    lic.VerzeDat = verzeProgramu;
                                    lic.StrongSave();
                                }
                                else
                                {
                                    throw new Exception("Licence není přiřazena k uživateli");
                                }                                
                            }
                            catch (Exception ex)
                            {
                                // After a failed upgrade the connection is restored to
                                // SchemaAlreadyExists and the error is shown. Startup then
                                // continues rather than returning false.
                                SpojSeSDatabaziVRezimu(DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, uzivatel, heslo, jmenoAuth, hesloAuth, token, null);
                                SupervisorCore.ShowException(ex);
                            }                            
                        }
                    }

                    // When the passed library name differs from the one computed for this program
                    // version and licence, the new name is written to settings and saved using the
                    // retry logic.
                    if (knihovna != SupervisorKlasikCore.DejNazevUzivatelskeKnihovny(SupervisorCore.ApplicationVersion, LicenceUzivatele.Licence))
                    {
                        ReportProgress("restartuji aplikaci k načtení nové verze uživatelské knihovny ...");
                        Settings.Default.Knihovna = SupervisorKlasikCore.DejNazevUzivatelskeKnihovny(SupervisorCore.ApplicationVersion, LicenceUzivatele.Licence);                        
                        SaveSettings();
                    }

                            ReportProgress("načítám nastavení aplikace...");
                    // A missing user environment ends startup with an exception instead of
                    // returning false.
                    if (SupervisorKlasikCore.ProstrediUzivatele != null)
                    {
                        SupervisorKlasikCore.ProstrediUzivatele.NazevSestaveni = sestaveni;
                    }
                    else
                    {
                        throw new Exception("Není nastaveno prostředí uživatele");
                    }
                    Serializace.InicializaceSerializaci();

                    // Rights to data and tasks are loaded before DataInfos and the repeated
                    // serialization initialisation.
                    if (Role.RolePrihlasenehouzivatele != null)
                    {
                        Role.RolePrihlasenehouzivatele.PravaKDatum.Load();
                        Role.RolePrihlasenehouzivatele.PravaKUloham.Load();
                    }
                    SupervisorKlasikCore.NactiDataInfos(true);
                    Serializace.InicializaceSerializaci();


					AplikaceHelper.NactiNastaveniProgramu(true);

					// Pooling is switched on just before the pre-start hook runs.
					SupervisorCore.IsPoolingEnabled = true;
                    SupervisorKlasikWin.PredSpustenim();


                    // The method returns true after a successful login even when no main form is
                    // obtained; in that case FormKZobrazeni stays null.
                    var form = SupervisorKlasikWin.GetIAXWinMainForm(true);
                    if (form != null && form.ThisForm != null)
                    {
                        ReportProgress("spouštím aplikaci...");
                        FormKZobrazeni = form.ThisForm;
                    }                    

                    return true;
                }

            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nenačtena licence programu.", "");
            }
            return false;
        }



        /// <summary>
        /// Prověří, že sestavení aplikace neobsahuje třídy odvozené od DatovyObjekt; jinak vyhodí výjimku se seznamem těchto tříd
        /// </summary>
        void ZkontrolujKlasikAplikace()
        {

            // Stays null while no offending type is found. Concatenating onto null yields just the
            // first type name plus a newline, and each further name is appended after it.
            String chybneTridy = null;
            {
                var assembly = typeof(AplikaceHelper).Assembly;

                // This build compiles the application (011) and its data objects (017) into one assembly: nothing to tell apart there.
                if (assembly != typeof(DatovyObjekt).Assembly)
                foreach (TypeInfo assemblyTypeInfo in assembly.DefinedTypes)
                {
                    // IsSubclassOf excludes DatovyObjekt itself, so only derived types are
                    // collected.
                    Type typ = assemblyTypeInfo.AsType();
                    if (typ.IsSubclassOf(typeof(DatovyObjekt)))
                    {
                        chybneTridy += typ.FullName + Environment.NewLine;
                    }

                }
            }
            // A non-null string means at least one derived type was found. The exception message
            // lists them one per line.
            if (chybneTridy != null) 
            {
                throw new Exception(chybneTridy);
            }
        }


        /// <summary>
        /// Aktualizuje datové struktury z verze dat na verzi programu. Při nulové hlavní verzi dat provede úvodní založení databáze.
        /// </summary>
        public static void AktualizujStruktury(Version verzeDat, Version verzeProgramu)
        {
            // A major version of 0 means initial creation. It runs the creation hook and then the
            // after-change step, skipping the before-change step and the schema update.
            if (verzeDat.Major == 0)
            {
                using (var uow = SupervisorCore.GetSession(AutoCreateOption.SchemaOnly))
                {
                    AplikaceHelperCore.Implementace.PriZalozeniDatabaze(uow);
                    VerzeDatovychStruktur.PoZmeneVerzeDat(uow, verzeDat, verzeProgramu);
                }
                return;
            }
            else
            {
                // Upgrades run the before-change step, the schema update and the after-change step
                // in that order within one SchemaOnly session.
                using (var uow = SupervisorCore.GetSession(AutoCreateOption.SchemaOnly))
                {
                    VerzeDatovychStruktur.PredZmenouVerzeDat(uow, verzeDat, verzeProgramu);
                    SupervisorCore.ApplicationSupervisor.UpdateSchema(uow);
                    VerzeDatovychStruktur.PoZmeneVerzeDat(uow, verzeDat, verzeProgramu);
                }
            }
        }
    }

    /// <summary>
    /// Holds one saved login profile: connection details, a name and shortcut with its order, two
    /// flags and a default marker.
    /// </summary>
    public class NastaveniPrihlaseni
    {
        public string typpripojeni { get; set; }
        public string sestaveni { get; set; }
        public string uzivatel { get; set; }
        public string server { get; set; }
        public string database { get; set; }
        public string token { get; set; }
        public string knihovna { get; set; }
        
        public  string nazev { get; set; }
        public string zkratka { get; set; }
        public int zkratkaporadi { get; set; }
        public bool isskype { get; set; }
        public bool iskypeuklizeci { get; set; }
        public bool vychozi { get; set; }

        public override string ToString()
        {
            // Joins seven fields, comma-separated, in the order database, user, shortcut, server,
            // token, connection type, build. Null fields appear as empty text between the commas.
            return $"{database},{uzivatel},{zkratka},{server},{token},{typpripojeni},{sestaveni}";

        }
    }



}
