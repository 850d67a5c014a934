/*
 * Serves as the Windows desktop platform layer that the Torravio framework calls back into. It
 * opens forms and dialogs, dispatches tasks and named actions, prints and e-mails reports, shows
 * exceptions and wait windows, and reads the program settings. Forms shown through UkazForm are
 * recorded in two static maps, shownforms and formParents, which Form_Disposed clears and
 * ActivateParentForm and DejWinformFormu read. Every Outlook call goes through
 * RunOutlookOnUiThread, and HandleOutlookException turns Outlook failures into a user message.
 * Wait-window requests from any thread reach the main window's thread through
 * InvokeWaitWindowOnUiThread, with caption and description shared under waitformlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Drawing.Printing;
using DevExpress.LookAndFeel;
using DevExpress.Map;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGauges.Base;
using DevExpress.XtraGauges.Core.Base;
using DevExpress.XtraGauges.Core.Model;
using DevExpress.XtraGauges.Win;
using DevExpress.XtraGauges.Win.Gauges.Circular;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraReports.Extensions;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Localization;
using DevExpress.XtraScheduler.UI;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraVerticalGrid;


namespace Alvilia.Win
{
  /// <summary>
  /// Platform supervisor for the desktop client; it also implements IAxPrintInPlatform through
  /// PrintReportInPlatform and PrintPrevievInPlatform. Many helpers are static, so forms can call
  /// them without going through Instance.
  /// </summary>
  public class SupervisorKlasikWin : Torravio.Win.SupervisorWin,Alvilia.Aplikace.IAxPrintInPlatform
  {
    /// <summary>
    /// Re-entry flag for ZpracujNezachycenouVyjimkuUi: 0 when idle, 1 while an exception dialog is
    /// being shown. Interlocked switches it, so a second exception raised from inside that dialog
    /// sees 1 and is only logged.
    /// </summary>
    private static int _zpracovavaNezachycenouVyjimkuUi = 0;

    // The program's own icon art isn't in the files: the system's application icon and a blank image stand in.
    public static System.Drawing.Icon AppIcon = System.Drawing.SystemIcons.Application;
    public static System.Drawing.Image AppImage = new System.Drawing.Bitmap(32, 32);


    /// <summary>
    /// Runs once, before the class is first used. It points the payment-terminal service at this
    /// class's dialog for payments and, through the lambda, for refunds with vratka true. It also
    /// subscribes the handler for exceptions left uncaught on Windows Forms UI threads.
    /// </summary>
    static SupervisorKlasikWin()
    {
      Alvilia.Aplikace.PlatebniTerminalSluzba.ZobrazitDialog = ZobrazitDialogPlatebniTerminal;
      Alvilia.Aplikace.PlatebniTerminalSluzba.ZobrazitDialogVratky =
        (Alvilia.Aplikace.PlatebniTerminal terminal, decimal castka, string variabilniSymbol,
          Alvilia.Aplikace.Doklad doklad) => { ZobrazitDialogPlatebniTerminal(terminal, castka, variabilniSymbol, doklad, true); };

      Application.ThreadException += ZpracujNezachycenouVyjimkuUi;
    }

    private static void ZpracujNezachycenouVyjimkuUi(object sender, System.Threading.ThreadExceptionEventArgs e)
    {
      // A null event, or an event without an exception, is ignored.
      Exception vyjimka = e?.Exception;
      if (vyjimka == null)
      {
        return;
      }

      // Exchange returns the previous value, so only the caller that finds 0 goes on to show the
      // dialog. Any caller arriving while the flag is still 1 takes the logging branch.
      if (System.Threading.Interlocked.Exchange(ref _zpracovavaNezachycenouVyjimkuUi, 1) != 0)
      {
        // Při rekurzivní chybě v samotné obsluze chyby jen ukládáme technický log.
        Torravio.Framework.SupervisorCore.LogException(vyjimka, Torravio.Framework.LogSeverityEnum.Error);
        return;
      }

      try
      {
        Torravio.Framework.SupervisorCore.ShowException(vyjimka);
      }
      catch (Exception novaVyjimka)
      {
        Torravio.Framework.SupervisorCore.LogException(novaVyjimka, Torravio.Framework.LogSeverityEnum.Error);
      }
      finally
      {
        // The wait form is hidden in its own try, so a failure there is logged and the flag is
        // still reset by the inner finally. Without that reset, every later UI exception would
        // only be logged.
        try
        {
          Torravio.Framework.SupervisorCore.HideWaitForm();
        }
        catch (Exception novaVyjimka)
        {
          Torravio.Framework.SupervisorCore.LogException(novaVyjimka, Torravio.Framework.LogSeverityEnum.Error);
        }
        finally
        {
          Interlocked.Exchange(ref _zpracovavaNezachycenouVyjimkuUi, 0);
        }
      }
    }

    /// <summary>
    /// Payment overload registered as PlatebniTerminalSluzba.ZobrazitDialog; it is the same dialog
    /// with vratka false.
    /// </summary>
    private static void ZobrazitDialogPlatebniTerminal(Alvilia.Aplikace.PlatebniTerminal terminal,
      decimal castka, string variabilniSymbol, Alvilia.Aplikace.Doklad doklad)
    {
      ZobrazitDialogPlatebniTerminal(terminal, castka, variabilniSymbol, doklad, false);
    }

    private static void ZobrazitDialogPlatebniTerminal(Alvilia.Aplikace.PlatebniTerminal terminal,
      decimal castka, string variabilniSymbol, Alvilia.Aplikace.Doklad doklad, bool vratka)
    {
      // The dialog is modal and is disposed when it closes. All of its properties are set before
      // ShowDialog, so it opens with the terminal, amount, variable symbol, document and Vratka
      // flag already in place.
      using (DialogPlatebniTerminal okno = new DialogPlatebniTerminal())
      {
        okno.Terminal = terminal;
        okno.Castka = castka;
        okno.VariabilniSymbol = variabilniSymbol;
        okno.Doklad = doklad;
        okno.Vratka = vratka;
        okno.ShowDialog();
      }
    }

    protected override Icon GetAppIconInternal()
    {
      return AppIcon;
    }

    protected override Image GetAppImageInternal()
    {
      return AppImage;
    }

    /// <summary>
    /// Named filters are read through Serializace.Query with the kind "filtr" and the target that
    /// the caller passes.
    /// </summary>
    protected override IEnumerable<Torravio.Framework.IAXSerialization> GetNamedFiltersInternal(string serializedFor)
    {
      return Alvilia.Aplikace.Serializace.Query("filtr", serializedFor);
    }

    protected override void SaveSerializationInternal(Torravio.Framework.Application.IAXPersistentSerializable form)
    {
      // The base saving runs first; FormKlasik forms then also persist their XML layout into a
      // Serializace record.
      base.SaveSerializationInternal(form);
      if (form is Alvilia.Aplikace.Forms.FormKlasik)
      {
        Alvilia.Aplikace.Serializace ser = ((Alvilia.Aplikace.Forms.FormKlasik) form).Serialization as Alvilia.Aplikace.Serializace;
        if (ser != null)
        {
          Alvilia.Aplikace.Serializace currentUserSer = ser;
          // A record without Uzivatel is treated as shared and is not overwritten. Instead, a new
          // record is created for the same name and variant, linked to the shared one as Parent,
          // owned by the logged-in user and marked Vychozi. A record that already has a user is
          // updated in place.
          if (ser.Uzivatel == null)
          {
            currentUserSer =
              Alvilia.Aplikace.AplikaceHelper.DejNovouSerializaciObjektu(ser.Nazev, ser.Varianta, form, false);
            currentUserSer.Parent = ser;
            currentUserSer.Uzivatel = currentUserSer.Session.GetObjectByKey<Alvilia.Aplikace.Uzivatel>(Alvilia.Aplikace.Uzivatel.OidPrihlasenehoUzivatele);
            currentUserSer.Vychozi = true;
          }

          // Both paths reach this line, so the form's current XML always ends up in the user's own
          // record, which is then saved.
          currentUserSer.XmlSerialization = form.XMLSerialization;
          currentUserSer.Save();
        }
      }
    }

    /// <summary>
    /// Each GUID has its own folder under DocumentsPath. For DocumentsPath C:\Dok the folder is
    /// C:\Dok\&lt;guid&gt;. If that folder holds files, the result is the full path of the first
    /// file that EnumerateFiles returns. A missing or empty folder gives null.
    /// </summary>
    public static string DejCestuKSouboru(Guid guid)
    {
      var cesta = $"{NastaveniProgramu.Cesty.DocumentsPath}\\{guid}";
      if (Directory.Exists(cesta))
      {
        DirectoryInfo dir = new DirectoryInfo(cesta);

        if (dir.EnumerateFiles().Any())
        {
          return dir.EnumerateFiles().First()
            .FullName;
        }
      }

      return null;
    }

    /// <summary>
    /// Reads the whole file found by DejCestuKSouboru into memory; returns null when the GUID has
    /// no file.
    /// </summary>
    public static byte[] DejSoubor(Guid guid)
    {
      var path = DejCestuKSouboru(guid);
      if (path != null)
      {
        return File.ReadAllBytes(path);
      }

      return null;
    }

    /// <summary>
    /// Returns the local type name of NastaveniProgramu, as given by GetLocalName.
    /// </summary>
    public static string DejTypSerializace()
    {
      return Torravio.Framework.AXExtensionsCore.GetLocalName(typeof(Alvilia.Aplikace.NastaveniProgramu));
    }

    /// <summary>
    /// Builds an OLE DB connection string for the msolap provider. With server srv, database olap
    /// and cube Prodeje the result is "Provider=msolap;Data Source=srv;Initial Catalog=olap;Cube
    /// Name=Prodeje;".
    /// </summary>
    public override string GetOLAPConnectionStringToCube(string cubeName)
    {
      return string.Format(
        "Provider=msolap;Data Source={0};Initial Catalog={1};Cube Name={2};",
        Torravio.Framework.SupervisorCore.ServerName,
        NastaveniProgramu.Cesty.WinklasikSQLAnalysisServicesDatabase, cubeName);
    }

    /// <summary>
    /// Cached settings object; every read of the NastaveniProgramu property re-syncs it with
    /// AplikaceHelper.NastaveniProgramuObsolote.
    /// </summary>
    private static Alvilia.Aplikace.NastaveniProgramu _NastaveniProgramu;

    /// <summary>
    /// Loads the settings through AplikaceHelper and copies the loaded object into the local cache.
    /// </summary>
    public static void NactiNastaveniProgramu()
    {
      Alvilia.Aplikace.AplikaceHelper.NactiNastaveniProgramu();
      _NastaveniProgramu = Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote;
    }

    /// <summary>
    /// Stores data as nazevSouboru in the GUID's folder. The folder is created if needed, and an
    /// existing file of that name is overwritten.
    /// </summary>
    public static void NahrejSoubor(Guid guid, string nazevSouboru, byte[] data)
    {
      var cesta = $"{NastaveniProgramu.Cesty.DocumentsPath}\\{guid}";
      // Trailing separators are trimmed, so the check below appends exactly one separator to the
      // folder path.
      var slozka = Path.GetFullPath(cesta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      var cilovaCesta = Path.GetFullPath($"{cesta}\\{nazevSouboru}");
      // Both paths are normalised with GetFullPath before they are compared. With folder
      // C:\Dok\<guid>, the name a.pdf resolves to C:\Dok\<guid>\a.pdf and passes. The name
      // ..\a.pdf resolves to C:\Dok\a.pdf, which lacks the folder prefix, so an ArgumentException
      // is thrown before anything is written.
      if (!cilovaCesta.StartsWith(slozka + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
      {
        throw new ArgumentException("Neplatný název souboru.", nameof(nazevSouboru));
      }

      if (Directory.Exists(cesta))
      {
        DirectoryInfo dir = new DirectoryInfo(cesta);
      }
      else
      {
        // CreateDirectory also creates any missing parent folders under DocumentsPath.
        Directory.CreateDirectory(cesta);
      }

      System.IO.File.WriteAllBytes(cilovaCesta, data);
    }

    /// <summary>
    /// Controls how UkazForm places a form. For a form headed for a new window, VseVHlavnimFormu
    /// uses the existing main window and the other two values create a new ribbon window. When the
    /// caller gives no choice, VseJakoHlavni forces the new-window path.
    /// </summary>
    public enum TypOteviraniVolnychVazebEnum
    {
      VseVHlavnimFormu,
      PoprvePodleTypuUlohy,
      VseJakoHlavni,
    }
    
    /// <summary>
    /// Default mode. UkazForm reads this static value on each call, so a change affects every form
    /// shown afterwards.
    /// </summary>
    public static TypOteviraniVolnychVazebEnum TypOteviraniVolnychVazeb = TypOteviraniVolnychVazebEnum.PoprvePodleTypuUlohy;
    public static bool OteviratNoveOknoJakoHlavni = false;

    /// <summary>
    /// Only string keys are handled, and they must be in a format that new Guid accepts; otherwise
    /// the constructor throws FormatException. The GUID is looked up in AXGUID to get its data
    /// type. The Oid of the object of that type whose GUID.GUID matches is then queried, and that
    /// record is opened for editing. Any other key type, an unknown GUID or a non-integer Oid does
    /// nothing.
    /// </summary>
    public override void NavigateToObjectInternal(object key, Torravio.Framework.Application.IAXSerializableComponent fromControl = null)
    {
      if (key is string)
      {
        using (var session = Torravio.Framework.SupervisorCore.GetSession())
        {
          var guid = new Guid((string) key);
          // When no AXGUID matches, FirstOrDefault yields the default value and that is passed to
          // DejTypDat; the lookup continues only when a non-null type comes back.
          var typdat =
            Alvilia.Aplikace.SupervisorKlasikCore.DejTypDat(
              session.Query<Alvilia.Aplikace.AXGUID>().Where(x => x.GUID == guid).Select(x => x.DataInfo.Oid)
                .FirstOrDefault());
          if (typdat != null)
          {
            var oid = session.Evaluate(typdat, new OperandProperty("Oid"),
              new BinaryOperator("GUID.GUID", guid));
            if (oid is int)
            {
              Alvilia.Aplikace.ChovaniAplikace.OpravData(typdat, (int) oid);
            }
          }
        }
      }
    }

    /// <summary>
    /// Working hours come from the calendar appearance settings, unless the start equals the end,
    /// which counts as not set. For 8:00 to 16:30 the result is (08:00, 16:30); with both values
    /// equal, the base hours are returned. Only the time of day of each setting is used.
    /// </summary>
    public override Tuple<TimeSpan, TimeSpan> GetUserWorkTime()
    {
      if (SupervisorKlasikWin.NastaveniProgramu.Vzhled.PracovniDobaKalendareOd != NastaveniProgramu.Vzhled.PracovniDobaKalendareDo)
      {
        return new Tuple<TimeSpan, TimeSpan>(
          SupervisorKlasikWin.NastaveniProgramu.Vzhled.PracovniDobaKalendareOd.TimeOfDay,
          SupervisorKlasikWin.NastaveniProgramu.Vzhled.PracovniDobaKalendareDo.TimeOfDay);
      }

      return base.GetUserWorkTime();
    }

    /// <summary>
    /// A non-blank StartovaciUloha in the settings overrides the framework's start task; blank or
    /// whitespace-only values fall back to the base.
    /// </summary>
    public override string GetStartPageTaskName
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(NastaveniProgramu.Chovani.StartovaciUloha))
        {
          return NastaveniProgramu.Chovani.StartovaciUloha;
        }

        return base.GetStartPageTaskName;
      }
    }

    public static bool RunAsSkype
    {
      get { return Properties.Settings.Default.AsSkypeFast; }
    }

    public static bool RunAsSkypeSmall
    {
      get { return Properties.Settings.Default.AsSkypeSmall; }
    }

    /// <summary>
    /// Selects the wait-window style. False uses the DevExpress default wait form with
    /// AXProgressForm; true uses one overlay form per owner window. ShowWaitWindowPlatformCore and
    /// HideWaitWindowPlatformCore both branch on it.
    /// </summary>
    private bool newwaitwindow;

    /// <summary>
    /// Each read loads the settings if AplikaceHelper has none yet. It also replaces the local
    /// cache when AplikaceHelper now holds a different object, so callers always get the helper's
    /// current instance. A blank IcoMajiteleLicence is replaced with a fixed value and copied into
    /// the user environment, so later reads find it filled.
    /// </summary>
    public static Alvilia.Aplikace.NastaveniProgramu NastaveniProgramu
    {
      get
      {
        if (Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote == null)
        {
          Alvilia.Aplikace.AplikaceHelper.NactiNastaveniProgramu();
        }

        if (_NastaveniProgramu != Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote)
        {
          _NastaveniProgramu = Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote;
        }

        if (string.IsNullOrWhiteSpace(_NastaveniProgramu.Podnik.IcoMajiteleLicence))
        {
          _NastaveniProgramu.Podnik.IcoMajiteleLicence = "12345678";
          Alvilia.Aplikace.SupervisorKlasikCore.ProstrediUzivatele.IcoMajiteleLicence =
            _NastaveniProgramu.Podnik.IcoMajiteleLicence;
        }

        return _NastaveniProgramu;
      }
    }

    /// <summary>
    /// Saves the company part of the settings (DejPodnikovouSerializaci) into the company
    /// Serializace record. Without an argument the current settings are used, and when no company
    /// record exists nothing is written. The order is ZacniSledovatZmeny, then the XML assignment,
    /// then Ulozit(true), the same as in the user variant below.
    /// </summary>
    public static void UlozitPodnikoveNastaveniProgramu(Alvilia.Aplikace.NastaveniProgramu nastaveni = null)
    {
      if (nastaveni == null)
      {
        nastaveni = NastaveniProgramu;
      }

      Alvilia.Aplikace.Serializace s = Alvilia.Aplikace.AplikaceHelper.DejPodnikoveNastaveni();
      if (s != null)
      {
        Alvilia.Aplikace.Serializace.ZacniSledovatZmeny();
        s.XmlSerialization = nastaveni.DejPodnikovouSerializaci();
        Alvilia.Aplikace.Serializace.Ulozit(true);
      }
    }

    /// <summary>
    /// User counterpart of UlozitPodnikoveNastaveniProgramu: the per-user record receives
    /// DejUzivatelskouSerializaci(true, true), with the same null handling and the same call order.
    /// </summary>
    public static void UlozitUzivatelskeNastaveniProgramu(Alvilia.Aplikace.NastaveniProgramu nastaveni = null)
    {
      if (nastaveni == null)
      {
        nastaveni = NastaveniProgramu;
      }

      Alvilia.Aplikace.Serializace s = Alvilia.Aplikace.AplikaceHelper.DejUzivatelskeNastaveni();
      if (s != null)
      {
        Alvilia.Aplikace.Serializace.ZacniSledovatZmeny();
        s.XmlSerialization = nastaveni.DejUzivatelskouSerializaci(true, true);
        Alvilia.Aplikace.Serializace.Ulozit(true);
      }
    }

    /// <summary>
    /// After the base handling, afterstart runs on a background thread. The UI thread is not
    /// blocked, and that thread does not keep the process alive at exit.
    /// </summary>
    public override void OnAfterShown()
    {
      base.OnAfterShown();
      new Thread(afterstart) {IsBackground = true}.Start();
    }

    /// <summary>
    /// The database name is lower-cased before matching, so the three names match in any case. A
    /// null name gives null, which reaches default and returns false.
    /// </summary>
    public override bool UseGoogleToTranslate()
    {
      switch (Torravio.Framework.SupervisorCore.DatabaseName?.ToLower())
      {
        case "calviren_erp":
        case "evvozo_erp":
        case "allano_demo":
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// When OteviratPouzeJednuInstanciDat is on, every open ribbon window is scanned for a card or
    /// document form. A match is a form whose focused object has the same DataType and Key as one
    /// entry in klice. On the first match that window is brought to the front and true is returned,
    /// so the caller does not open a second copy. Forms without a focused key are skipped. With the
    /// setting off, or with no match, the base decides.
    /// </summary>
    public override bool IsDataOpenInternal(ICollection<Torravio.Framework.IAXDataDescription> klice)
    {
      if (Alvilia.Aplikace.SupervisorKlasikCore.Nastaveni.OteviratPouzeJednuInstanciDat)
      {
        foreach (var item in System.Windows.Forms.Application.OpenForms)
        {
          var f = item as AXFormHlavniRibbon;
          if (f != null)
          {
            if (f.Forms.OfType<Alvilia.Aplikace.Forms.FormEditovatelneData>().Any(x =>
                  (x is Alvilia.Aplikace.Forms.FormKarta || x is Alvilia.Aplikace.Forms.FormDoklad) &&
                  (x as Alvilia.Aplikace.Forms.FormData).FocusedDataObject?.Key != null &&
                  klice.Any(y => x.FocusedDataObject.DataType == y.DataType && x.FocusedDataObject.Key.Equals(y.Key))))
            {
              f.BringToFront();
              f.Activate();
              return true;
            }
          }
        }
      }

      return base.IsDataOpenInternal(klice);
    }

    /// <summary>
    /// Looks for a ribbon window that already hosts a form whose Task compares equal with ==. A
    /// null task never matches, and then the method returns false without asking the base.
    /// </summary>
    public override bool IsTaskOpenInternal(Torravio.Framework.AXFormTask task)
    {
      foreach (var item in System.Windows.Forms.Application.OpenForms)
      {
        if (task != null)
        {
          var f = item as AXFormHlavniRibbon;
          if (f != null)
          {
            if (f.Forms.Any(x => x.Task == task))
            {
              f.BringToFront();
              f.Activate();
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// The whole print runs on a thread-pool thread through Task.Run, and the returned task
    /// completes when printing is done. The report name NazevReportuStitku sends oid to TiskStitku.
    /// Any other name resolves typeid to a data type and prints only when the type exists and oid
    /// is positive, so an oid of 0 or less does nothing.
    /// </summary>
    public override Task Print(int typeid, int oid, string reportname = null, int copies = 1,
      string printername = null)
    {
      return Task.Run(async () =>
      {
        if (reportname == Alvilia.Aplikace.BalikobotPackage.NazevReportuStitku)
        {
         await Alvilia.Aplikace.ChovaniDodacichlistu.TiskStitku(oid);
        }
        else
        {
          var typ = Alvilia.Aplikace.SupervisorKlasikCore.DejTypDat(typeid);
          if (typ != null && oid > 0)
          {
            Alvilia.Aplikace.ChovaniAplikace.VytiskniData(new Torravio.Framework.UrceniDat(typ, oid), reportname, copies);
          }
        }
      });
    }

    private void afterstart()
    {
    }

    /// <summary>
    /// Reads the comma-separated id list from user settings. "3,,7" gives [3, 7] because empty
    /// entries are removed. A non-numeric entry throws inside the try, and the result is then an
    /// empty array. When the setting itself is null, the null-conditional chain yields null, and
    /// that null is returned.
    /// </summary>
    public override int[] LoadSerializationCacheIds()
    {
      try
      {
        return Properties.Settings.Default.SerializaceCache?.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries)
          .Select(x => System.Convert.ToInt32(x)).ToArray();
      }
      catch
      {
      }

      return new int[0];
    }

    /// <summary>
    /// Writes the ids joined by commas, the format that LoadSerializationCacheIds parses, and saves
    /// user settings at once. An empty array stores an empty string, which loads back as an empty
    /// array.
    /// </summary>
    public override void SaveSerializationCacheIds(int[] ids)
    {
      Properties.Settings.Default.SerializaceCache = string.Join(",", ids);
      Properties.Settings.Default.Save();
    }

    /// <summary>
    /// For a book form, the selected objects are opened in the bulk-edit form. The base handling
    /// runs afterwards in every case.
    /// </summary>
    public override void EditMany(object context)
    {
      var f = context as Alvilia.Aplikace.Forms.FormKniha;
      if (f != null)
      {
        new FormEditaceObjektu().LoadDataType(f.SelectedDataObjects, f);
      }

      base.EditMany(context);
    }

    /// <summary>
    /// The user library is loaded only when a file exists at CestaKUzivatelskeKnihovne;
    /// Assembly.LoadFile throws if that file is not a valid assembly.
    /// </summary>
    public override IList<Assembly> GetAssemblies()
    {
      IList<Assembly> ass = new List<Assembly>
      {
        GetType().Assembly
      };
      if (File.Exists(CestaKUzivatelskeKnihovne))
      {
        ass.Add(Assembly.LoadFile(CestaKUzivatelskeKnihovne));
      }

      ass.Add(Assembly.GetAssembly(GetType()));

      return ass;
    }

    protected override void DoEventsInternal()
    {
      base.DoEventsInternal();
    }

    /// <summary>
    /// Only the attachment path is handed to MyEmailSender.Send, together with default
    /// EmailOptions.
    /// </summary>
    public override void SendEmailPlatform(IList<string> email, string subject, string body, string attachmentpath)
    {
      new MyEmailSender().Send(new string[] {attachmentpath}, new EmailOptions());
    }
    
    /// <summary>
    /// Dispatches a task by its type. Each branch that handles the task returns true, and anything
    /// unmatched goes to base.RunTask.
    /// </summary>
    public override async Task<bool> RunTask(Torravio.Framework.AXFormTask task, params object[] args)
    {
      // A Uloha for which the user's role grants no right is reported as handled (true) and
      // nothing is opened.
      if (task is Alvilia.Aplikace.Uloha && Alvilia.Aplikace.Role.RolePrihlasenehouzivatele.DejPravo(task as Alvilia.Aplikace.Uloha) == Alvilia.Aplikace.UzivatelskePravoKUloze.PravoKUlozeEnum.Žádné)
      {
        return true;
      }

      if (task is Alvilia.Win.DochazkovyTerminal5Task)
      {
        new DochazkovyTerminalForm().ShowDialog();
        return true;
      }
      
      if (task is UlohaProWinFormKlasik)
      {
        (task as UlohaProWinFormKlasik).ShowForm(args);
        return true;
      }
      
      // Excel tasks open a maximised spreadsheet form. The last string in args, if any, names a
      // file to load; without one the form opens empty.
      if (task is Excel)
      {
        Torravio.Win.Forms.AXSpreadSheetForm1 f1 = new Torravio.Win.Forms.AXSpreadSheetForm1();
        f1.WindowState = FormWindowState.Maximized;
        if (args != null && args.Length > 0 && args.Any(x => x is string))
        {
          var souborname = args.LastOrDefault(x => x is string) as string;
          // With local document storage, the file is looked up as a Soubor by full name with a
          // current version URL. If none exists, it is downloaded by name from fixed storage and
          // recorded as a new Soubor with a new current version. The bytes are uploaded into that
          // version only when the save succeeds; a failed save shows the session's exception.
          if (Alvilia.Aplikace.SupervisorKlasikCore.Nastaveni.TypPristupuKDokumentum == Alvilia.Aplikace.TypUlozisteEnum.Lokalni)
          {
            using (var session = new Alvilia.Aplikace.DatovyProstor<Alvilia.Aplikace.Soubor>(null, true))
            {
              var existujici = session.Query<Alvilia.Aplikace.Soubor>()
                .FirstOrDefault(x => x.CelyNazev == souborname && x.UrlAktualniVerze != null);
              //nová verze
              if (existujici == null)
              {
                using var httpClient = new HttpClient();
                var path =
                  $"https://storage.example/ucetnivykazy/{souborname}";
                var bytes = await httpClient.GetByteArrayAsync(path);
                existujici = new Alvilia.Aplikace.Soubor(session);
                // The name is split at dots, taking the first and the last part: rozvaha.xlsx
                // gives Nazev rozvaha and Pripona xlsx.
                existujici.Nazev = souborname.Split('.').First();
                existujici.Pripona = souborname.Split('.').Last();
                existujici.AktualniVerze = new Alvilia.Aplikace.VerzeSouboru(session) {Soubor = existujici};
                if (session.Save(true))
                {
                  using var memoryStream = new MemoryStream(bytes);
                  await Alvilia.Aplikace.DokumentyHelper.PrehrejSoubor(existujici.AktualniVerze, memoryStream);
                }
                else
                {
                  Torravio.Framework.SupervisorCore.ShowException(session.Exception);
                }
              }

              // Opens the spreadsheet by the file's Oid, with the content downloaded from its
              // current version.
              if (existujici?.AktualniVerze != null)
              {
                f1.OpenFile(existujici.Oid, await existujici.AktualniVerze.Stahnout());
              }
            }
          }
          else
          {
            // Otherwise the folder comes from the CestaKSouboru row with code "excel". The file
            // opens only if it exists in that folder; otherwise the form opens empty.
            using var session = Torravio.Framework.SupervisorCore.GetSession();
            var path = session.Query<Alvilia.Aplikace.CestaKSouboru>().Where(x => x.Kod == "excel").Select(x => x.Cesta)
              .FirstOrDefault();
            if (path != null)
            {
              path = System.IO.Path.Combine(path, souborname);
              if (System.IO.File.Exists(path))
              {
                f1.OpenFile(path);
              }
            }
          }
        }

        // The form is shown non-modally, so RunTask returns while the form stays open.
        f1.Show();
        return true;
      }

      return await base.RunTask(task, args);
    }

    /// <summary>
    /// Edits one property as text. The input box title is the member's display name from metadata,
    /// or the raw property name, and its initial value is the current value as a string. A null
    /// result from the box changes nothing. The object is reloaded in a fresh session, set through
    /// its class info member and saved. A property unknown to the class info is skipped, and any
    /// exception, including one from a missing object, is shown to the user.
    /// </summary>
    protected override void FastEditInternal(Torravio.Framework.IAXDataDescription data, string propertyName)
    {
      var m = Torravio.Framework.SupervisorCore.GetMetadata(data.DataType);
      var vstup = XtraInputBox.Show("Zadejte data", m?.GetMemberRecursive(@propertyName)?.DisplayName ?? propertyName,
        data.GetValue<string>(propertyName));
      if (vstup != null)
      {
        using (var session = Torravio.Framework.SupervisorCore.GetSession())
        {
          try
          {
            var o = session.GetObjectByKey(data.DataType, data.Key) as Alvilia.Aplikace.DatovyObjekt;
            var memberinfo = o.ClassInfo?.FindMember(propertyName);
            if (memberinfo != null)
            {
              memberinfo.SetValue(o, vstup);
              o.Save();
            }
          }
          catch (Exception ex)
          {
            Torravio.Framework.SupervisorCore.ShowException(ex);
          }
        }
      }
    }

    /// <summary>
    /// Runs a named platform action. Branches that handle their action return from here. The Nested
    /// detail and generatorvariant branches, and Kasa or OdpipaniDokladu after an exception, fall
    /// through to base.RunAction.
    /// </summary>
    public override async Task<object> RunAction(string p, params object[] args)
    {
      if (p == "Nested detail" && args.Length == 1 && args[0] is Torravio.Framework.Application.AXControl)
      {
        var axControl = (Torravio.Framework.Application.AXControl) args[0];
        string rf = null;
        // rf is the field path without its last member, as RemoveLastPathMember produces it. A
        // field name without a dot leaves rf null.
        if (axControl.FieldName.Contains("."))
        {
          rf = Torravio.Framework.AXExtensionsCore.RemoveLastPathMember(axControl.FieldName);
        }

        if (axControl.DataSourceMetadata != null)
        {
          var md = axControl.DataSourceMetadata.GetMemberMetadata(rf);
          if (md != null)
          {
            if (axControl.DataSource?.Data is Torravio.Framework.IAXDataDescription)
            {
              // The related object is read from the bound data at path rf as a data description;
              // without a value, nothing opens.
              var key = (axControl.DataSource?.Data as Torravio.Framework.IAXDataDescription)?.GetValue<Torravio.Framework.IAXDataDescription>(rf, null, false);
              if (key != null)
              {
                var typ = md.DataType;
                // Documents (Doklad and its subclasses) always open for viewing. Other types open
                // for editing when the hosting form is editable and not in display mode, and for
                // viewing otherwise.
                if (typeof(Alvilia.Aplikace.Doklad).IsAssignableFrom(typ))
                {
                  Alvilia.Aplikace.ChovaniAplikace.ZobrazData(axControl, md.DataType, key);
                }
                else
                {
                  if (axControl.Form is Alvilia.Aplikace.Forms.FormEditovatelneData && ((Alvilia.Aplikace.Forms.FormEditovatelneData) axControl.Form).StavEditace != Alvilia.Aplikace.TypPraceSDatyEnum.Zobrazeni)
                  {
                    Alvilia.Aplikace.ChovaniAplikace.OpravData(axControl, typ, key);
                  }
                  else
                  {
                    Alvilia.Aplikace.ChovaniAplikace.ZobrazData(axControl, md.DataType, key);
                  }
                }
              }
            }
          }
        }
      }

      // Exports reports and e-mails them. args[0] is one or more IBlokovaneCislo documents and
      // args[1] one or more reports. The optional args[2] is the format and args[3] whether to
      // send in the background. The result is null on success, the translated message on an
      // Outlook failure, or the MAPI error number.
      if (p == "odeslidoc" && args.Length > 1)
      {
        Object toReturn = null;
        // Two args give pdf, and a null third arg also gives pdf. Any other value becomes the file
        // extension; only the literal pdf takes the PDF branch, and every other value exports
        // DOCX.
        var fileformat = args.Length == 2 ? "pdf" : args[2]?.ToString() ?? "pdf";
        // A bool in args[3] overrides OdesilatEmailyNaPozadi from the settings; any other fourth
        // value is ignored.
        var odeslatNaPozadi = args.Length > 3 && args[3] is bool naPozadi
          ? naPozadi
          : Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.OdesilatEmailyNaPozadi;

        // The active form is remembered so it can be reactivated after the mail client has taken
        // focus.
        var activeform = System.Windows.Forms.Form.ActiveForm;

        // A single document or report is wrapped in a one-element array, so the loop below handles
        // both shapes. When args[0] is not a document, cisla stays null and the no-document branch
        // is taken.
        var cisla = args[0] as Alvilia.Aplikace.IBlokovaneCislo[];
        if (cisla == null && args[0] is Alvilia.Aplikace.IBlokovaneCislo)
        {
          cisla = new[] {args[0] as Alvilia.Aplikace.IBlokovaneCislo};
        }

        Alvilia.Aplikace.IBlokovaneCislo numberknowledge = null;

        Torravio.Framework.AXReport[] reports = args[1] as Torravio.Framework.AXReport[];
        if (reports == null)
        {
          reports = new Torravio.Framework.AXReport[] {args[1] as Torravio.Framework.AXReport};
        }

        if (cisla?.Any() == true)
        {
          // The recipient comes from the first document. The e-mail content is also built by the
          // first document, over all documents that are DatovyObjekt.
          var prijemce = (cisla.FirstOrDefault() as Alvilia.Aplikace.DatovyObjekt).DejPrijemceEmailu();
          var telo = (cisla.FirstOrDefault() as Alvilia.Aplikace.DatovyObjekt).DejEmailovyObsah(cisla.OfType<Alvilia.Aplikace.DatovyObjekt>());
          var subject = telo.Predmet;
          var emailbody = telo.Telo;
          var emailbodyJeHtml = telo.TeloJeHtml;

          // Only Outlook receives an HTML body. For other clients the HTML is converted to plain
          // text and the flag is cleared.
          if (emailbodyJeHtml && Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.EmailovyKlient != Torravio.Framework.EmailKlientEnum.Outlook)
          {
            emailbody = Torravio.Framework.AXExtensions.ConvertHTMLString2PlainString(emailbody);
            emailbodyJeHtml = false;
          }
          var paths = new List<string>();
          int i = 0;
          foreach (var report in reports)
          {
            // Reports and documents are paired by index, so reports[i] belongs to cisla[i]. Extra
            // reports reuse the last document and get the report index appended to the file name.
            var indexDokladu = Math.Min(i, cisla.Length - 1);
            // With three reports and two documents: i 0 uses document 0 with no suffix, i 1 uses
            // document 1, and i 2 uses document 1 again with the suffix _2.
            numberknowledge = cisla[indexDokladu];
            var priponaReportu = i > indexDokladu ? $"_{i}" : "";
            i++;
            // A slash in the document number would be read as a folder separator, so slashes are
            // replaced: FV/12 becomes FV_12.pdf in the platform temp folder.
            var path = Path.Combine(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetTempFolder(),
              $"{numberknowledge.ThisString.Replace("/", "_")}{priponaReportu}.{fileformat}");
            if (fileformat == "pdf")
            {
              // When the report's data source is AXReportDataStructure items, the first item gets
              // the friendly name of the user's signing certificate before export, or null when
              // the user has none.
              if (((XtraReportBase) report).DataSource is IEnumerable<Alvilia.Aplikace.AXReportDataStructure>)
              {
                ((IEnumerable<Alvilia.Aplikace.AXReportDataStructure>) ((XtraReportBase) report).DataSource).First().ElektronickyPodpis =
                  Alvilia.Aplikace.AplikaceHelper.DejCertifikatPodpisu(Alvilia.Aplikace.Uzivatel.PrihlasenehyUzivatel)?.FriendlyName;
              }

              using var memoryStream = new MemoryStream();
              report.ExportToPdf(memoryStream);
              // Issued invoices get the ISDOC attachment from PrilozIsdoc; when PrilozIsdoc
              // returns null, the plain PDF stream is used.
              if (numberknowledge is Alvilia.Aplikace.FakturaVystavena)
                {
                  using var stream2 = Alvilia.Aplikace.AplikaceHelper.PrilozIsdoc(memoryStream, numberknowledge as Alvilia.Aplikace.FakturaVystavena);
                  Stream stream = null;
                  bool test = false;
                  try
                  {
                    // A watermark is added only when JeVelrerel is set and the user has a signing
                    // certificate; test records that case.
                    if (Alvilia.Aplikace.SupervisorKlasikCore.JeVelrerel)
                    {
                      if (Alvilia.Aplikace.AplikaceHelper.DejCertifikatPodpisu(Alvilia.Aplikace.Uzivatel
                            .PrihlasenehyUzivatel) != null)
                      {
                        test = true;
                        stream = Alvilia.Aplikace.AplikaceHelper.AddWatermark(stream2 ?? memoryStream);
                      }
                      else
                      {
                        stream = stream2 ?? memoryStream;
                      }
                    }
                    else
                    {
                      stream = stream2 ?? memoryStream;
                    }

                    // The chosen stream is signed by PodepisPdf, rewound and copied to the target
                    // file.
                    using (var stream1 = Alvilia.Aplikace.AplikaceHelper.PodepisPdf(stream))
                    {
                      using (var fileStream = new FileStream(path, FileMode.Create))
                      {
                        stream1.Position = 0;
                        stream1.CopyTo(fileStream);
                          fileStream.Flush();
                        }
                      }
                    }
                    finally
                    {
                      // Only the watermark stream is created here without a using block, so only
                      // that stream is disposed. The other candidates are owned by their using
                      // declarations.
                      if (Alvilia.Aplikace.SupervisorKlasikCore.JeVelrerel && test)
                      {
                        stream?.Dispose();
                      }
                    }
                  
                }
                else
              {
                // PDFs of other documents are only signed, then written to the file in the same
                // way.
                using var stream1 = Alvilia.Aplikace.AplikaceHelper.PodepisPdf(memoryStream);
                using (var fileStream = new FileStream(path, FileMode.Create))
                {
                  stream1.Position = 0;
                  stream1.CopyTo(fileStream);
                  fileStream.Flush();
                }
              }
            }
            else
            {
              // Any format other than pdf is exported as DOCX straight into the file.
              using var fileStream = new FileStream(path, FileMode.Create);
              report.ExportToDocx(fileStream);
              fileStream.Flush();
            }

            paths.Add(path);

            var knowledge = numberknowledge as Alvilia.Aplikace.FakturaVystavena;

            // For an issued invoice whose subject has OdesilatFVBezISDOC off, an ISDOC XML is
            // exported with the user's certificate. The XML is attached when the export succeeds
            // and returns a path.
            if (knowledge != null && knowledge.Subjekt != null && !knowledge.Subjekt.OdesilatFVBezISDOC)
            {
              var certifikat = Alvilia.Aplikace.AplikaceHelper.DejCertifikatPodpisu(Alvilia.Aplikace.Uzivatel.PrihlasenehyUzivatel);
              string pathxml = null;
              if (Alvilia.Komunikace.Core.ISDOC.ExportFaktury(knowledge.Oid, out pathxml, certifikat,
                knowledge.Cislo.ToString(), null, null, knowledge) && pathxml != null)
              {
                paths.Add(pathxml);
              }
            }

            // With JeVelrerel set, a received invoice clears every path gathered so far, including
            // paths from earlier loop passes. Orders and received invoices then attach each file
            // stored in the document's folder, downloaded to the temp folder. Issued invoices
            // store the PDF paths collected so far with the document.
            if (Alvilia.Aplikace.SupervisorKlasikCore.JeVelrerel)
            {
              if (numberknowledge is Alvilia.Aplikace.FakturaDosla)
              {
                paths.Clear();
              }
              if ((numberknowledge is Alvilia.Aplikace.ObjednavkaDosla || numberknowledge is Alvilia.Aplikace.ObjednavkaVystavena || numberknowledge is Alvilia.Aplikace.FakturaDosla) && (numberknowledge as Alvilia.Aplikace.Doklad).GUID?.Slozka != null)
              {
                foreach (var soubor in (numberknowledge as Alvilia.Aplikace.Doklad).GUID.Slozka.Soubory)
                {
                  var path1 = await soubor.Soubor.AktualniVerze.Stahnout(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetTempFolder());
                  paths.Add(path1);
                }
              }

              var numbnow = numberknowledge as Alvilia.Aplikace.FakturaVystavena;
              if (numbnow != null)
              {
                await numbnow.PrilozSouborAUloz(
                  paths.Where(x => x.EndsWith("pdf")).ToArray());
              }
            }

            numberknowledge = null;
          }


          // Outlook sends or displays the mail on a UI thread, addressed to the first document's
          // recipient.
          if (Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.EmailovyKlient ==
              Torravio.Framework.EmailKlientEnum.Outlook)
          {
            try
            {
              RunOutlookOnUiThread(() =>
              {
                OutlookEmailClient.SendOrDisplay(
                  subject,
                  emailbody,
                  new string[] { prijemce },
                  paths,
                  odeslatNaPozadi,
                  true,
                  emailbodyJeHtml);
              });

              // After Outlook succeeds, the first document records the send time. A new, unsaved
              // document just gets the property set. A saved one is updated in the database by Oid
              // through FastUpdate. An exception skips this step.
              if (cisla.FirstOrDefault() is Alvilia.Aplikace.Doklad doc)
              {
                if (doc.IsNew)
                {
                  doc.DatumOdeslaniEmailem = DateTime.Now;
                }
                else
                {
                  Torravio.Framework.AXExtensionsCore.FastUpdate<Alvilia.Aplikace.Doklad>(doc.Session, x => x.Oid == doc.Oid, ("DatumOdeslaniEmailem", DateTime.Now));
                }
              }
            }
            catch (Exception e)
            {
              toReturn = HandleOutlookException(e, true);
            }
          }
          else
          {
            // Other clients go through MAPI. A positive error becomes the return value, and the
            // send time is recorded only when there is no error.
            var me = new MyEmailSender();
            me.SendMAPI(paths.ToArray(), new EmailOptions()
            {
              Subject = subject,
              Body = emailbody,
              RecipientAddress = prijemce ?? ""
            });
            if (me.error > 0)
            {
              toReturn = me.error;
            }
            else
            {
              if (cisla.FirstOrDefault() is Alvilia.Aplikace.Doklad doc)
              {
                if (doc.IsNew)
                {
                  doc.DatumOdeslaniEmailem = DateTime.Now;
                }
                else
                {
                  Torravio.Framework.AXExtensionsCore.FastUpdate<Alvilia.Aplikace.Doklad>(doc.Session, x => x.Oid == doc.Oid, ("DatumOdeslaniEmailem", DateTime.Now));
                }
              }
            }
          }
        }
        else
        {
          // Without documents, only the first report is exported, and the recipient, subject and
          // body come from its ExportOptions.Email.
          Torravio.Framework.AXReport report = reports.FirstOrDefault();
          using RichEditDocumentServer re = new RichEditDocumentServer();
          string path;
          {
            // The literal "task" is never blank, so the file name is always
            // "task_<yyyMMdd>_<HHmm>.pdf" or ".docx". "yyy" formats the year with at least three digits.
            var filename = $"{(string.IsNullOrWhiteSpace("task") ? "sestava" : "task".Trim()).ToLower()}_{DateTime.Now.ToString("yyyMMdd")}_{DateTime.Now.ToString("HHmm")}.{(fileformat == null || fileformat == "pdf" ? "pdf" : "docx")}";
            filename = filename.Replace(" ", "_");
            path = Path.Combine(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetTempFolder(), filename);

            // Both formats export into one memory stream. For PDF, fs points at the signed stream
            // from PodepisPdf; for DOCX, fs is the export stream unchanged. fs is rewound before
            // copying.
            using var pdf = new MemoryStream();
            Stream fs;

            if (fileformat == null || fileformat == "pdf")
            {
              if (((XtraReportBase) report).DataSource is IEnumerable<Alvilia.Aplikace.AXReportDataStructure>)
              {
                ((IEnumerable<Alvilia.Aplikace.AXReportDataStructure>) ((XtraReportBase) report).DataSource).First().ElektronickyPodpis =
                  Alvilia.Aplikace.AplikaceHelper.DejCertifikatPodpisu(Alvilia.Aplikace.Uzivatel.PrihlasenehyUzivatel)?.FriendlyName;
              }

              report.ExportToPdf(pdf);
              fs = Alvilia.Aplikace.AplikaceHelper.PodepisPdf(pdf);
            }
            else
            {
              report.ExportToDocx(pdf);
              fs = pdf;
            }

            using var fileStream = new FileStream(path, FileMode.Create);
              fs.Position = 0;
              fs.CopyTo(fileStream);
          }

          if (Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.EmailovyKlient ==
              Torravio.Framework.EmailKlientEnum.Outlook)
          {
            try
            {
              // In this branch the body always goes to Outlook as HTML, and the background flag
              // comes from the settings, not from args.
              RunOutlookOnUiThread(() =>
              {
                OutlookEmailClient.SendOrDisplay(
                  report.ExportOptions.Email.Subject,
                  report.ExportOptions.Email.Body,
                  new string[] { report.ExportOptions.Email.RecipientAddress },
                  new string[] { path },
                  Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.OdesilatEmailyNaPozadi,
                  true,
                  true);
              });
            }
            catch (Exception e)
            {
              toReturn = HandleOutlookException(e, true);
            }
          }
          else
          {
            var me = new MyEmailSender();
            me.SendMAPI(new string[] {path}, new EmailOptions()
            {
              Subject = report.ExportOptions.Email.Subject,
              Body = report.ExportOptions.Email.Body,
              RecipientAddress = report.ExportOptions.Email.RecipientAddress ?? ""
            });
            if (me.error > 0)
            {
              toReturn = me.error;
            }
          }
        }

        // Runs for both branches before the result is returned.
        activeform?.Activate();
        return toReturn;
      }

      // Shows AresForm with Firmy set from args[0] and returns its Ico after the dialog closes,
      // whatever the dialog result.
      if (p == "NactiAres" && args.Length == 1)
      {
        using (AresForm f = new AresForm())
        {
          f.Firmy = args[0];
          CenterOnOwnerScreen(f, null);
          f.ShowDialog();

          return f.Ico;
        }
      }

      // Returns Tuple(OK pressed, Tuple(selected report key, copy count)). On an exception the
      // message is shown and the action falls through to the base.
      if (p == "Kasa" && args.Length == 1)
      {
        try
        {
          var fd = args[0] as Alvilia.Aplikace.Forms.FormDoklad;
          using (var dk = new DialogKasy())
          {
            dk.StartPosition = FormStartPosition.CenterParent;
            dk.FormDoklad = fd;
            return new Tuple<bool, Tuple<int?, int>>(dk.ShowDialog() == DialogResult.OK,
              new Tuple<int?, int>(dk.KlicTiskoveSestavy, dk.PocetKopiiTiskoveSestavy));
          }
        }
        catch (Exception e)
        {
          Torravio.Framework.SupervisorCore.ShowException(e);
        }
      }

      if (p == "OdpipaniDokladu" && args.Length == 1)
      {
        try
        {
          // The document key must be an int. Any other key type throws InvalidCastException, which
          // is shown before the action falls through.
          var dokl = args[0] as Torravio.Framework.IAXDataDescription;
          return DialogOdpipaniDokladu.ShowForm((int) dokl.Key, dokl.DataType);
        }
        catch (Exception e)
        {
          Torravio.Framework.SupervisorCore.ShowException(e);
        }
      }


      // args[0] is the loan and args[1] the document form. When NastavDleZapujcky fails, the
      // reason is shown and null is returned without opening the dialog. When it succeeds but
      // nothing remains to settle, a warning is shown and the dialog still opens. OK returns
      // Vysledek and any other result gives null. A non-Zapujcka args[0] opens the dialog without
      // loan data.
      if (p == "VyuctovaniZapujcky" && args.Length == 2)
      {
        using (var f = new DialogVyuctovaniZapujcky())
        {
          f.FormDoklad = args[1] as Alvilia.Aplikace.Forms.FormDoklad;
          if (args[0] is Alvilia.Aplikace.Zapujcka)
          {
            f.Zapujcka = args[0] as Alvilia.Aplikace.Zapujcka;
            if (!f.NastavDleZapujcky())
            {
              Torravio.Framework.SupervisorCore.ShowDialogMessage(
                "Nic k vyúčtování." + Environment.NewLine + Environment.NewLine + f.DuvodNelzeVyuctovat);
              return null;
            }
            else if (!f.JeCoVyuctovat)
            {
              Torravio.Framework.SupervisorCore.ShowDialogMessage("Nic k vyúčtování." + Environment.NewLine +
                                                               Environment.NewLine + f.DuvodNelzeVyuctovat +
                                                               Environment.NewLine +
                                                               "Dialog bude otevřen pouze pro vrácení nebo opravu vratky jistiny.");
            }
          }

          if (f.ShowDialog(System.Windows.Forms.Form.ActiveForm) == DialogResult.OK)
          {
            return f.Vysledek;
          }

          return null;
        }
      }

      // Same shape as VyuctovaniZapujcky, except that the result of NastavDleZapujcky is ignored
      // and no message is shown.
      if (p == "PoVznikuZapujcky" && args.Length == 2)
      {
        using (var f = new DialogPoVznikuZapujcky())
        {
          f.FormDoklad = args[1] as Alvilia.Aplikace.Forms.FormDoklad;
          if (args[0] is Alvilia.Aplikace.Zapujcka)
          {
            f.Zapujcka = args[0] as Alvilia.Aplikace.Zapujcka;
            f.NastavDleZapujcky();
          }

          if (f.ShowDialog(System.Windows.Forms.Form.ActiveForm) == DialogResult.OK)
          {
            return f.Vysledek;
          }

          return null;
        }
      }


      // FormCreditcheck gets args[0] as its Ico. With an active form, the dialog is centred on
      // that form's screen and owned by it. Without one, it is centred on the main window's screen
      // and has no owner. The action always returns null.
      if (p == "SemaforCreditcheck" && args.Length == 1)
      {
        var fo = System.Windows.Forms.Form.ActiveForm;
        using (var f = new FormCreditcheck())
        {
          f.Ico = args[0] as Torravio.Framework.IAXDataDescription;
          if (fo == null)
          {
            CenterOnOwnerScreen(f, null);
            f.ShowDialog();
          }
          else
          {
            CenterOnOwnerScreen(f, fo);
            f.ShowDialog(fo);
          }
        }

        return null;
      }

      // Opens VariantyForm for the key in args[0]; after it closes, the action continues into
      // base.RunAction.
      if (p == "generatorvariant" && args.Length == 1)
      {
        using (var f = new VariantyForm())
        {
          f.KlicKNacteni = args[0];
          CenterOnOwnerScreen(f, null);
          f.ShowDialog();
        }
      }

      return await base.RunAction(p, args);
    }

    /// <summary>
    /// Returns null on success or an error text. With Outlook, a null send falls back to
    /// OdesilatEmailyNaPozadi, and on failure the message from HandleOutlookException is returned.
    /// With MAPI, a positive error is reported together with its number.
    /// </summary>
    public override string SendEmail(string subject, string body, List<string> recipients, List<string> attachments,
      bool bodyIsHtml = true, bool? send = null)
    {
      string chyba = null;
      if (Alvilia.Aplikace.AplikaceHelper.NastaveniProgramuObsolote.Vzhled.EmailovyKlient ==
          Torravio.Framework.EmailKlientEnum.Outlook)
      {
        try
        {
          RunOutlookOnUiThread(() =>
          {
            OutlookEmailClient.SendOrDisplay(
              subject,
              body,
              recipients,
              attachments,
              send ?? Alvilia.Aplikace.SupervisorKlasikCore.Nastaveni.OdesilatEmailyNaPozadi,
              false,
              bodyIsHtml);
          });
        }
        catch (Exception e)
        {
          chyba = HandleOutlookException(e, true);
        }
      }
      else
      {
        var me = new MyEmailSender();
        var options = new EmailOptions()
        {
          Subject = subject,
          Body = body,
          RecipientAddress = recipients.FirstOrDefault()
        };
        // The first recipient is the main address and each further one is added. An empty list
        // leaves RecipientAddress null and adds no one.
        foreach (var adresa in recipients.Skip(1))
        {
          options.AddRecipient(new Recipient() {Address = adresa});
        }

        me.SendMAPI(attachments.ToArray(), options);
        if (me.error > 0)
        {
          chyba = $"MAPI vrátilo chybu č. {me.error}";
        }
      }

      return chyba;
    }

    /// <summary>
    /// Runs action on a thread that is STA and has a running message loop. That is the current
    /// thread if it qualifies; otherwise it is the main window's UI thread through a synchronous
    /// Invoke. Without a usable main window, an OutlookIntegrationException with environment
    /// diagnostics is thrown.
    /// </summary>
    private static void RunOutlookOnUiThread(Action action)
    {
      if (action == null)
      {
        throw new ArgumentNullException(nameof(action));
      }

      if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && Application.MessageLoop)
      {
        action();
        return;
      }

      var mainForm = Torravio.Win.SupervisorWin.MainForm?.ThisForm;
      if (mainForm == null || mainForm.IsDisposed || !mainForm.IsHandleCreated)
      {
        var prostredi = Alvilia.Komunikace.Core.OutlookComDiagnostics.InspectEnvironment();
        throw new OutlookIntegrationException(
          "Microsoft Outlook lze otevřít pouze v interaktivním Windows klientu TORRAVIO.",
          Alvilia.Komunikace.Core.OutlookComFailureKind.Unexpected,
          Alvilia.Komunikace.Core.OutlookComDiagnostics.CreateTechnicalException(null, "nalezení STA UI vlákna", prostredi));
      }

      // An exception inside Invoke is captured and rethrown on the calling thread through
      // ExceptionDispatchInfo. This keeps the stack trace of the throw, so the callers' catch
      // blocks see the real Outlook error.
      ExceptionDispatchInfo dispatchInfo = null;
      mainForm.Invoke(new Action(() =>
      {
        try
        {
          action();
        }
        catch (Exception e)
        {
          dispatchInfo = ExceptionDispatchInfo.Capture(e);
        }
      }));
      dispatchInfo?.Throw();
    }

    /// <summary>
    /// Turns any exception into a logged OutlookIntegrationException and a translated user message.
    /// Exceptions of other types are first classified and wrapped with environment diagnostics.
    /// </summary>
    private string HandleOutlookException(Exception exception, bool showWarning)
    {
      var outlookVyjimka = exception as OutlookIntegrationException;
      if (outlookVyjimka == null)
      {
        var prostredi = Alvilia.Komunikace.Core.OutlookComDiagnostics.InspectEnvironment();
        var druh = Alvilia.Komunikace.Core.OutlookComDiagnostics.Classify(exception, false);
        outlookVyjimka = new OutlookIntegrationException(
          Alvilia.Komunikace.Core.OutlookComDiagnostics.GetUserMessage(druh), druh,
          Alvilia.Komunikace.Core.OutlookComDiagnostics.CreateTechnicalException(exception, "obsluha Outlook integrace", prostredi));
      }

      // Missing configuration or registration is logged at Info. Other failures are logged at
      // Error, using the inner technical exception when there is one.
      if (outlookVyjimka.FailureKind == Alvilia.Komunikace.Core.OutlookComFailureKind.NotConfigured ||
          outlookVyjimka.FailureKind == Alvilia.Komunikace.Core.OutlookComFailureKind.NotRegistered)
      {
        Torravio.Framework.SupervisorCore.LogException(outlookVyjimka, Torravio.Framework.LogSeverityEnum.Info);
      }
      else
      {
        Torravio.Framework.SupervisorCore.LogException(outlookVyjimka.InnerException ?? outlookVyjimka, Torravio.Framework.LogSeverityEnum.Error);
      }

      string message = Torravio.Framework.SupervisorCore.Translate(outlookVyjimka.Message);
      // The warning is shown directly when on a UI thread with a message loop, or through the main
      // window's Invoke otherwise. Without a usable main window the warning is skipped, but the
      // message is still returned.
      if (showWarning)
      {
        Action zobrazit = () =>
        {
          Torravio.Framework.SupervisorCore.ShowDialogMessage(message, "Microsoft Outlook",
            Torravio.Framework.SupervisorCore.AXDialogButtons.Ok, Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
        };
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && Application.MessageLoop)
        {
          zobrazit();
        }
        else
        {
          var mainForm = Torravio.Win.SupervisorWin.MainForm?.ThisForm;
          if (mainForm?.IsDisposed == false && mainForm.IsHandleCreated)
          {
            mainForm.Invoke(zobrazit);
          }
        }
      }

      return message;
    }

    /// <summary>
    /// Builds a mailto URI, escaping each value with EscapeDataString. The first parameter gets ?
    /// and later ones get &amp;: recipient x with subject Hi there and body Ok gives
    /// mailto:x?subject=Hi%20there&amp;body=Ok. Empty values and empty attachment entries are left
    /// out, and each attachment adds its own attachment= parameter.
    /// </summary>
    private string CreateMailtoUri(string recipient, string cc, string bcc, string subject, string body, List<string> attachments)
    {
      string uri = "mailto:" + recipient;
      if (!string.IsNullOrEmpty(subject))
      {
        uri += uri.Contains('?') ? "&" : "?";
        uri = uri + "subject=" + Uri.EscapeDataString(subject);
      }

      if (!string.IsNullOrEmpty(body))
      {
        uri += uri.Contains('?') ? "&" : "?";
        uri = uri + "body=" + Uri.EscapeDataString(body);
      }

      if (!string.IsNullOrEmpty(cc))
      {
        uri += uri.Contains('?') ? "&" : "?";
        uri = uri + "cc=" + Uri.EscapeDataString(cc);
      }

      if (!string.IsNullOrEmpty(bcc))
      {
        uri += uri.Contains('?') ? "&" : "?";
        uri = uri + "bcc=" + Uri.EscapeDataString(bcc);
      }

      foreach (var priloha in attachments)
      {
        if (!string.IsNullOrEmpty(priloha))
        {
          uri += uri.Contains('?') ? "&" : "?";
          uri = uri + "attachment=" + Uri.EscapeDataString(priloha);
        }
      }

      return uri;
    }

    /// <summary>
    /// The login form is shown non-modally; OnStarting calls this before the message loop starts.
    /// </summary>
    public override void ShowLoginForm()
    {
      new FormPrihlaseni().Show();
    }

    /// <summary>
    /// Custom spreadsheet functions; the three instances are created anew on each call.
    /// </summary>
    public override IEnumerable GetCustomSpreadSheetFunctions()
    {
      return new DevExpress.Spreadsheet.Functions.ICustomFunction[]
      {
        new KontrolaDefinice(), new UCETNIPOHYBY2(), new UcetniObraty()
      };
    }

    /// <summary>
    /// The filter form is modal and disposed afterwards. ShowDialog(Form) makes the active form its
    /// owner when there is one.
    /// </summary>
    public override void RunFilterFormInternal(Torravio.Framework.Application.IAXDataSource datasource, Control control)
    {
      using (var f = new Torravio.Win.Forms.AXFilterForm())
      {
        f.FromControl = control;
        f.DataSource = datasource;
        ShowDialog((Form) f);
      }
    }

    public override Control GetFilterControlInternal(Torravio.Framework.Application.IAXDataSource datasource)
    {
      return new AXPojmenovanyFilterPopup() {DataSource = datasource};
    }

    /// <summary>
    /// Exits the application once no ribbon main window remains open. DoEvents first processes
    /// pending messages, and then OpenForms is checked. When no ribbon window is found, the logout
    /// is logged and the settings space is disposed. A failure there is shown, but Exit still runs.
    /// </summary>
    public static void ZkontrolujStavOken()
    {
      Application.DoEvents();
      GC.Collect();
      foreach (Form f in Application.OpenForms)
      {
        if (f is AXFormHlavniRibbon)
        {
          return;
        }
      }

      try
      {
        Alvilia.Aplikace.LogPrihlaseni.ZalogujStavOdhlaseni();
        Alvilia.Aplikace.Serializace.ProstorNastaveni.Dispose();
      }
      catch (Exception e)
      {
        Torravio.Framework.SupervisorCore.ShowException(e);
      }

      Torravio.Framework.SupervisorCore.Exit();
    }

    /// <summary>
    /// After the base handling, UlozitNastaveniJakoForm2 is shown modally for the form;
    /// UzivatelskyMod is true only in the User mode. With an active form the dialog is centred on
    /// it; otherwise it is centred on the main window's screen.
    /// </summary>
    protected override void SaveSerializationAsInternal(Torravio.Framework.Application.IAXPersistentSerializable form)
    {
      base.SaveSerializationAsInternal(form);
      using (var f = new UlozitNastaveniJakoForm2())
      {
        var tff = System.Windows.Forms.Form.ActiveForm;
        f.SerializableControl = form;
        f.UzivatelskyMod = Torravio.Framework.SupervisorCore.UserMode == Torravio.Framework.SupervisorCore.UserTypeEnum.User;
        if (tff != null)
        {
          f.StartPosition = FormStartPosition.CenterParent;
          f.ShowDialog(tff);
          return;
        }

        CenterOnOwnerScreen(f, null);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// Wraps a control in a modal AXDialogoveOkno whose client area matches the control. The parent
    /// form is read before Controls.Add, because adding the control moves it into the dialog, and
    /// FindForm would then return the dialog.
    /// </summary>
    public static void ShowDialog(Control control)
    {
      using (var f = new AXDialogoveOkno())
      {
        var rodic = control.FindForm();
        f.Controls.Add(control);
        control.Visible = true;
        f.ClientSize = control.ClientSize;
        if (rodic != null)
        {
          f.StartPosition = FormStartPosition.CenterParent;
          f.ShowDialog(rodic);
          return;
        }

        CenterOnOwnerScreen(f, null);
        f.ShowDialog();
      }
    }

    /// <summary>
    /// Shows ff modally, centred on and owned by the active form. Without an active form it is
    /// centred on the main window's screen and has no owner. A null form does nothing.
    /// </summary>
    public static void ShowDialog(Form ff)
    {
      if (ff != null)
      {
        var tff = System.Windows.Forms.Form.ActiveForm;
        if (tff != null)
        {
          ff.StartPosition = FormStartPosition.CenterParent;
          ff.ShowDialog(tff);
          return;
        }

        CenterOnOwnerScreen(ff, null);
        ff.ShowDialog();
      }
    }

    /// <summary>
    /// Adjusts the generated layout of a main pane. For code-list and book forms whose table has a
    /// layout item, the table is restyled and its item restored. The user is then asked whether to
    /// generate columns and, for books, the data source. Report forms are rearranged into a fixed
    /// table.
    /// </summary>
    protected override void GenerateLayoutInternal(Torravio.Win.Controls.LayoutKlasik layout)
    {
      base.GenerateLayoutInternal(layout);
      if (layout != null && layout.PaneContainer != null && layout.PaneContainer.Pane != null)
      {
        var pane = layout.PaneContainer.Pane;
        var form = pane.Form;
        if (pane.IsMainPane && form != null)
        {
          if (form is Alvilia.Aplikace.Forms.FormCiselnik || form is Alvilia.Aplikace.Forms.FormKniha)
          {
            var formData = (Alvilia.Aplikace.Forms.FormData) form;
            var nazevPolozky = Torravio.Win.Controls.AXLayoutItemControl.GetLayoutItemName(formData.Tabulka);
            var polozka = layout.FindByName(nazevPolozky);
            if (polozka != null)
            {
              formData.Tabulka.FocusedView.ShowBorders = false;
              formData.Tabulka.ShowFilter = true;
              formData.Tabulka.Enabled = false;
              formData.Tabulka.FocusedView.ShowGroupPanel = false;
              if (form is Alvilia.Aplikace.Forms.FormCiselnik)
              {
                formData.Tabulka.ViewerMode = Torravio.Framework.Application.AXViewerControl.ViewerModeEnum.Ciselnik;
              }

              if (form is Alvilia.Aplikace.Forms.FormKniha)
              {
                formData.Tabulka.ViewerMode = Torravio.Framework.Application.AXViewerControl.ViewerModeEnum.Kniha;
              }

              polozka.TextVisible = false;
              formData.Tabulka.Enabled = true;
              polozka.RestoreFromCustomization();
              formData.Tabulka.Enabled = true;
              // Both questions are modal Yes/No dialogs; answering No keeps the current columns or
              // data source.
              if (Torravio.Framework.SupervisorCore.ShowDialogMessage("Přejete si vygenerovat sloupce tabulku?", "Dotaz",
                    Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo) == Torravio.Framework.SupervisorCore.AXDialogResultEnum.Yes)
              {
                formData.Tabulka.FocusedView.RetrieveFields();
                if (form is Alvilia.Aplikace.Forms.FormKniha)
                {
                  if (Torravio.Framework.SupervisorCore.ShowDialogMessage("Přejete si vygenerovat dat. zdroj podle tabulky?", "Dotaz",
                        Torravio.Framework.SupervisorCore.AXDialogButtons.YesNo) == Torravio.Framework.SupervisorCore.AXDialogResultEnum.Yes)
                  {
                    formData.Tabulka.FocusedView.UpdateViewIfNeeded();
                  }
                }
              }
            }
          }

          // Each of the eight report controls that has a layout item is hidden to customization
          // and remembered in polozky. The criteria control is represented by the first tabbed
          // group when one exists, and that group's first two pages are renamed. The table group
          // below then places the items back.
          if (form is Alvilia.Aplikace.Forms.FormSestava)
          {
            layout.BeginUpdate();
            var sestava = (Alvilia.Aplikace.Forms.FormSestava) form;
            Torravio.Framework.Application.AXControl[] ovladace =
            {
              sestava.TlacitkoTisknout, sestava.TlacitkoTisknoutSDodazen, sestava.TlacitkoVybrat, sestava.NahledSestavy,
              sestava.TlacitkoExport, sestava.PopisPoctu, sestava.CriteriaControl, sestava.SestavyCombo
            };
            var polozky = new Dictionary<Torravio.Framework.Application.AXControl, BaseLayoutItem>();
            foreach (var li in layout.Items.OfType<Torravio.Win.Controls.AXLayoutItemControl>())
            {
              // ovladac is the report control bound to this item, or null for unrelated items,
              // which stay where they are.
              var ovladac = ovladace.FirstOrDefault(x => x == li.DataField);
              BaseLayoutItem polozkaLayoutu = li;
              if (ovladac == sestava.CriteriaControl)
              {
                li.TextVisible = false;
                var zalozky = layout.Items.OfType<TabbedControlGroup>().FirstOrDefault();
                if (zalozky != null)
                {
                  zalozky.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
                  if (zalozky.TabPages.Count > 0)
                  {
                    zalozky.TabPages[0].Text = "Základní filtrování dat";
                  }

                  if (zalozky.TabPages.Count > 1)
                  {
                    zalozky.TabPages[1].Text = "Pokročilý filtr";
                  }

                  polozkaLayoutu = zalozky;
                }
              }

              if (li.DataField is Alvilia.Aplikace.Forms.IPodminkaSestavy)
              {
                li.TextVisible = false;
                li.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
              }

              if (ovladac != null)
              {
                li.TextVisible = false;
                polozkaLayoutu.HideToCustomization();
                polozky.Add(ovladac, polozkaLayoutu);
              }
            }

            // The first group already in table mode is reused; otherwise a new group is added.
            var skupina = layout.Items.OfType<LayoutControlGroup>()
              .FirstOrDefault(x => x.LayoutMode == DevExpress.XtraLayout.Utils.LayoutMode.Table);
            if (skupina == null)
            {
              skupina = layout.AddGroup();
            }

            skupina.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 10);
            skupina.GroupBordersVisible = false;
            skupina.Spacing = new DevExpress.XtraLayout.Utils.Padding(10);
            sestava.AutoSize = true;
            sestava.Centered = true;
            skupina.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            skupina.OptionsTableLayoutGroup.ColumnDefinitions.Clear();
            skupina.OptionsTableLayoutGroup.RowDefinitions.Clear();
            // Five auto-size rows and three auto-size columns, except row 1, which has a fixed
            // height of 10 and separates the criteria from the buttons.
            int pocetSloupcu = 3;
            int pocetRadku = 5;
            for (int r = 0; r < pocetRadku; r++)
            {
              var radek = skupina.OptionsTableLayoutGroup.AddRow();
              if (r == 1)
              {
                radek.SizeType = SizeType.Absolute;
                radek.Height = 10d;
              }
              else
              {
                radek.SizeType = SizeType.AutoSize;
              }
            }

            for (int s = 0; s < pocetSloupcu; s++)
            {
              skupina.OptionsTableLayoutGroup.AddColumn().SizeType = SizeType.AutoSize;
            }

            // The arguments are row, row span, column and column span. Row 0 holds the criteria
            // across all three columns. Row 2 holds select, the count label and export, row 3 the
            // report selector across all columns, and row 4 the preview and the two print buttons.
            // The indexer throws KeyNotFoundException if any of these controls had no layout item.
            addsestavaitem(skupina, polozky[sestava.CriteriaControl], 0, 1, 0, 3);
            addsestavaitem(skupina, polozky[sestava.TlacitkoVybrat], 2, 1, 0, 1);
            addsestavaitem(skupina, polozky[sestava.PopisPoctu], 2, 1, 1, 1);
            addsestavaitem(skupina, polozky[sestava.TlacitkoExport], 2, 1, 2, 1);
            addsestavaitem(skupina, polozky[sestava.SestavyCombo], 3, 1, 0, 3);
            addsestavaitem(skupina, polozky[sestava.NahledSestavy], 4, 1, 0, 1);
            addsestavaitem(skupina, polozky[sestava.TlacitkoTisknout], 4, 1, 1, 1);
            addsestavaitem(skupina, polozky[sestava.TlacitkoTisknoutSDodazen], 4, 1, 2, 1);
            layout.EndUpdate();
          }
        }
      }
    }

    /// <summary>
    /// Sets the table cell and span; RestoreFromCustomization then moves the hidden item into group
    /// g at that cell.
    /// </summary>
    private static void addsestavaitem(LayoutControlGroup g, BaseLayoutItem i, int ri, int rs, int ci, int cs)
    {
      i.OptionsTableLayoutItem.ColumnIndex = ci;
      i.OptionsTableLayoutItem.ColumnSpan = cs;
      i.OptionsTableLayoutItem.RowIndex = ri;
      i.OptionsTableLayoutItem.RowSpan = rs;
      i.RestoreFromCustomization(g);
    }

  /// <summary>
  /// Minimal rectangle for signature pad coordinates. Inside this class it hides
  /// System.Drawing.Rectangle, which is why the screen helpers spell out the full System.Drawing
  /// name.
  /// </summary>
  private readonly struct Rectangle
  {
    public readonly int X, Y, Width, Height;

    public Rectangle(int x, int y, int w, int h)
    {
      X = x;
      Y = y;
      Width = w;
      Height = h;
    }
  }

    /// <summary>
    /// Null when the platform supervisor is not a SupervisorKlasikWin.
    /// </summary>
    public static SupervisorKlasikWin Instance => Torravio.Framework.SupervisorCore.PlatformSuperVisor as SupervisorKlasikWin;

   /// <summary>
   /// Creates a new ribbon main window on each call; form, when given, is passed to its
   /// constructor.
   /// </summary>
   public static Torravio.Win.IAXWinMainForm GetIAXWinMainForm(bool isMainForm=false, Torravio.Framework.AXForm form=null)
   {
     return new AXFormHlavniRibbon(isMainForm, form);
   }
   
   public static UlohaContainer GetIAXFormContainer()
   {
     return new UlohaContainerWithRibbon();
   }
   
   /// <summary>
   /// vNovemOkne stays null, so UkazForm chooses the window from TypOteviraniVolnychVazeb and the
   /// form's action.
   /// </summary>
   public override void ShowFormInternal(Torravio.Framework.AXForm form, Torravio.Framework.AXForm inForm)
   {
     UkazForm(form, null, inForm);
   }
   
   /// <summary>
   /// Resolves a task's form in this order: the task's own form, the helper's form for the task,
   /// the helper's form for the automatic type and data type, and finally a generic form for the
   /// automatic type. Any other task, or an automatic type outside the four listed, gives null.
   /// </summary>
   protected override Torravio.Framework.AXForm GetFormInternal(Torravio.Framework.AXFormTask task)
   {
     if (task is Alvilia.Aplikace.Uloha)
     {
       var uloha = (task as Alvilia.Aplikace.Uloha);
       if (uloha.DejForm() is Torravio.Framework.AXForm form)
       {
         return form;
       }
       Torravio.Framework.AXForm genForm = Alvilia.Aplikace.FormyAplikaceHelper.DejFormUlohy(uloha);
       if (genForm != null)
       {
         return genForm;
       }
       else if (uloha.TypAutomatickeUlohy.HasValue && uloha.DataTypAutomatickeUlohy != null)
       {
         var f = Alvilia.Aplikace.FormyAplikaceHelper.DejFormUlohy(uloha.TypAutomatickeUlohy.Value, uloha.DataTypAutomatickeUlohy, uloha);
         if (f != null)
         {
           return f;
         }
         else
         {
           switch (uloha.TypAutomatickeUlohy.Value)
           {
             case Alvilia.Aplikace.TypUlohyEnum.Ciselnik:
               return new Alvilia.Aplikace.Forms.FormCiselnik(uloha.DataTypAutomatickeUlohy, task);
             case Alvilia.Aplikace.TypUlohyEnum.Kniha:
               return new Alvilia.Aplikace.Forms.FormKniha(uloha.DataTypAutomatickeUlohy, task);
             case Alvilia.Aplikace.TypUlohyEnum.Karta:
               return new Alvilia.Aplikace.Forms.FormKarta(uloha.DataTypAutomatickeUlohy, task);
             case Alvilia.Aplikace.TypUlohyEnum.Doklad:
               return new Alvilia.Aplikace.Forms.FormDoklad(uloha.DataTypAutomatickeUlohy, task);
           }
         }
       }
     }

     return null;
   }
   
   /// <summary>
   /// Shows form modally inside a fresh ribbon window, which is disposed afterwards. The form's own
   /// AXDialogResult is returned, not the window's DialogResult.
   /// </summary>
   protected override Torravio.Framework.SupervisorCore.AXDialogResultEnum ShowFormDialogInternal(Torravio.Framework.AXForm form)
   {
     var aktivniform = System.Windows.Forms.Form.ActiveForm;
     var tf = GetIAXWinMainForm();
     tf.DocumentManager.AddForm(form);
     // Without an active form, the container is centered on the owner screen and shown without
     // an owner.
     if (aktivniform == null)
     {
       CenterOnOwnerScreen(tf.ThisForm, null);
       tf.ThisForm.ShowDialog();
     }
     else
     {
       tf.ThisForm.StartPosition = FormStartPosition.CenterParent;
       tf.ThisForm.ShowDialog(aktivniform);
     }
     if (tf is IDisposable)
     {
       (tf as IDisposable).Dispose();
     }

     return form.AXDialogResult;
   }

    /// <summary>
    /// Aktivuje rodičovský formulář, pokud dítě tohoto bylo volané z potomka
    /// </summary>
    /// <param name="closingForm">Volané dítě</param>
    public static void ActivateParentForm(Torravio.Framework.AXForm closingForm)
    {
      if (closingForm == null)
      {
        return;
      }
      
      Torravio.Framework.AXForm parent;
      Torravio.Win.IAXWinForm mainForm;
      // Získáme rodičovský formulář a odpovídající hlavní okno
      if (formParents.TryGetValue(closingForm, out parent) && shownforms.TryGetValue(parent, out mainForm))
      {
        // The parent's window is activated only while it is still alive and visible; otherwise
        // nothing happens.
        var winForm = mainForm?.ThisForm;
        if (winForm != null && !winForm.IsDisposed && winForm.Visible)
        {
          // Aktivujeme rodičovský formulář
          winForm.Activate();
        }
      }
    }

    /// <summary>
    /// Maps each shown form to the window that hosts it. UkazForm adds entries with Dictionary.Add,
    /// which throws for a form already present, and Form_Disposed removes them.
    /// </summary>
    private static Dictionary<Torravio.Framework.AXForm, Torravio.Win.IAXWinForm> shownforms = new();
    // Mapa pro sledování rodičovských formulářů - formulář -> jeho rodič
    private static Dictionary<Torravio.Framework.AXForm, Torravio.Framework.AXForm> formParents = new();

    /// <summary>
    /// Vrací pracovní plochu obrazovky, na které se nachází okno owner (nebo hlavní okno aplikace).
    /// </summary>
    public static System.Drawing.Rectangle GetScreenWorkingArea(Form owner = null)
    {
      if (owner != null && !owner.IsDisposed && owner.IsHandleCreated)
      {
        return Screen.FromControl(owner).WorkingArea;
      }
      // Fallback order: the owner's screen, then the main window's screen, then the primary
      // screen.
      var mainForm = Torravio.Win.SupervisorWin.MainForm?.ThisForm;
      if (mainForm != null && !mainForm.IsDisposed && mainForm.IsHandleCreated)
      {
        return Screen.FromControl(mainForm).WorkingArea;
      }
      return Screen.PrimaryScreen.WorkingArea;
    }

    /// <summary>
    /// Vycentruje formulář vůči pracovní ploše obrazovky owner (Location je absolutní).
    /// </summary>
    public static void CenterOnOwnerScreen(Form form, Form owner = null)
    {
      System.Drawing.Rectangle wa = GetScreenWorkingArea(owner);
      // StartPosition hodíme stranou, aby si pozdější Show* nenastavily {0,0},
      // které by Location přepsaly.
      form.StartPosition = FormStartPosition.Manual;
      // For a working area with left 0 and width 1920 and a form 800 wide, X = 0 + (1920 - 800) /
      // 2 = 560. Y is computed the same way from the top and the height, and integer division
      // drops any fraction.
      form.Location = new Point(
        wa.Left + (wa.Width - form.Width) / 2,
        wa.Top + (wa.Height - form.Height) / 2);
    }

    /// <summary>
    /// Shows form either in a window of its own or inside the main window. Every form gets a
    /// Disposed handler that removes its map entries, and its creating form, if any, is recorded as
    /// its parent.
    /// </summary>
    public static void UkazForm(Torravio.Framework.AXForm form, bool? vNovemOkne = null,
      Torravio.Framework.AXForm inForm = null)
    {
      if (form != null)
      {
        Torravio.Framework.SupervisorCore.ShowTime("form to be shown");
        form.Disposed += Form_Disposed;

        var parentForm = form.Interaction?.Creator?.Form;
        if (parentForm != null)
        {
          formParents[form] = parentForm;
        }
        
        var akce = form.Interaction as Alvilia.Aplikace.Akce;

        if (vNovemOkne == null)
        {
          // When the caller gives no choice, a new window is used for VseJakoHlavni, for a form
          // without an Akce, or for an Akce whose VolanyJeHlavni is set. In every other case the
          // form goes to the main window.
          vNovemOkne = (TypOteviraniVolnychVazeb == TypOteviraniVolnychVazebEnum.VseJakoHlavni || (akce == null || akce.VolanyJeHlavni));
        }

        if (vNovemOkne == true)
        {
          // When inForm is hosted in a document-manager window, form joins that window and inForm
          // is closed, so form takes its place. DoEvents processes pending messages after form is
          // added and before inForm closes.
          if (inForm != null && shownforms.TryGetValue(inForm, out var tff))
          {
            if (tff is Torravio.Win.IAXDocumentManager dm)
            {
              shownforms.Add(form, tff);
              dm.AddForm(form);
                System.Windows.Forms.Application.DoEvents();
                inForm.Close(true, false);
              
              return;
            }
          }

          Torravio.Win.IAXWinForm tf = null;
          bool zpracovano = false;
          // Outside VseVHlavnimFormu, a new ribbon window is created. With the new creation way
          // the form is passed to the constructor, and zpracovano keeps it from being added a
          // second time below. VseVHlavnimFormu uses the existing main window.
          if (TypOteviraniVolnychVazeb != TypOteviraniVolnychVazebEnum.VseVHlavnimFormu)
          {
            if (AXFormsContainer.IsNewWayOfFormCreation)
            {
              zpracovano = true;
              tf = GetIAXWinMainForm(form: form);
            }
            else
            {
              tf = GetIAXWinMainForm();
            }
          }
          else
          {
            tf = Torravio.Win.SupervisorWin.MainForm;
          }

          if (tf != null)
          {
            shownforms.Add(form, tf);
          }

          if (!zpracovano && tf is Torravio.Win.IAXDocumentManager)
          {
            (tf as Torravio.Win.IAXDocumentManager).AddForm(form);
          }

          // A parent-centred form looks for the open ribbon window whose activated form is its
          // creator, and the new window is shown owned by that one. Without such a window it is
          // centred on the main window's screen. Centred forms are only positioned here, and all
          // others keep a manual location.
          if (form.IsParentCentered)
          {
            Form parent = null;
            var parentAXForm = form?.Interaction?.Creator?.Form;
            if (parentAXForm != null)
            {
              foreach (var item in System.Windows.Forms.Application.OpenForms.OfType<AXFormHlavniRibbon>())
              {
                if (item.ActivatedForm == parentAXForm)
                {
                  parent = item;
                  break;
                }
              }
            }

            if (parent == null)
            {
              CenterOnOwnerScreen(tf.ThisForm, null);
              tf.ThisForm.Show();
            }
            else
            {
              tf.ThisForm.StartPosition = FormStartPosition.CenterParent;
              tf.ThisForm.Show(parent);
            }
          }
          else if (form.IsCentered)
          {
            CenterOnOwnerScreen(tf.ThisForm, null);
          }
          else
          {
            tf.ThisForm.StartPosition = FormStartPosition.Manual;
          }

          // Document-manager windows keep the form in Tag and are shown here; this also runs for
          // parent-centred forms that were already shown above.
          if (tf is Torravio.Win.IAXDocumentManager)
          {
            tf.ThisForm.Tag = form;
            tf.ThisForm.Show();
            return;
          }
        }
        else
        {
          // The form is registered in shownforms whenever a main window exists, and it is added to
          // that window when the window is a document manager.
          if (Torravio.Win.SupervisorWin.MainForm != null)
          {
            shownforms.Add(form, Torravio.Win.SupervisorWin.MainForm);
          }

          if (Torravio.Win.SupervisorWin.MainForm is Torravio.Win.IAXDocumentManager)
          {
            (Torravio.Win.SupervisorWin.MainForm as Torravio.Win.IAXDocumentManager).AddForm(form);
          }
        }
      }
    }

    /// <summary>
    /// Removing the form from both maps stops disposed forms from being found by DejWinformFormu or
    /// ActivateParentForm. Remove on a missing key returns false and changes nothing.
    /// </summary>
    private static void Form_Disposed(object sender, EventArgs e)
    {
      if (sender is Torravio.Framework.AXForm axf)
      {
        shownforms.Remove(axf);
        // Odstraníme i záznam o rodičovském formuláři
        formParents.Remove(axf);
      }
    }


    /// <summary>
    /// Null for a form that was not shown through UkazForm or has already been disposed.
    /// </summary>
    public static Torravio.Win.IAXWinForm DejWinformFormu(Torravio.Framework.AXForm form)
    {
      Torravio.Win.IAXWinForm f;
      if (shownforms.TryGetValue(form, out f))
      {
        return f;
      }

      return null;
    }

    /// <summary>
    /// Adds the form stored in Tag to the window once its handle exists; Invoke runs the call on
    /// the window's thread.
    /// </summary>
    private static void ThisForm_HandleCreated(object sender, EventArgs e)
    {
      (sender as Form).Invoke(new System.Windows.Forms.MethodInvoker(() =>
      {
        (sender as Torravio.Win.IAXDocumentManager).AddForm((sender as Form).Tag as Torravio.Framework.AXForm);
      }));
    }

    /// <summary>
    /// Any value not listed maps to Fill.
    /// </summary>
    public static DevExpress.XtraBars.Docking.DockingStyle ToDockingStyle(Alvilia.Aplikace.Akce.DokovaniEnum dokovani)
    {
      switch (dokovani)
      {
        case Alvilia.Aplikace.Akce.DokovaniEnum.Vlevo:
          return DockingStyle.Left;
        case Alvilia.Aplikace.Akce.DokovaniEnum.Vpravo:
          return DockingStyle.Right;
        case Alvilia.Aplikace.Akce.DokovaniEnum.Nahore:
          return DockingStyle.Top;
        case Alvilia.Aplikace.Akce.DokovaniEnum.Dole:
          return DockingStyle.Bottom;
        case Alvilia.Aplikace.Akce.DokovaniEnum.Okno:
          return DockingStyle.Float;
        default:
          return DockingStyle.Fill;
      }
    }

    /// <summary>
    /// Prints report directly or after the print dialog. The custom print-dialog runner is
    /// installed once and then kept. The report is disposed after printing, so callers must not use
    /// it afterwards.
    /// </summary>
    public void PrintReportInPlatform(Torravio.Framework.AXReport report, bool sDotazem, int pocetKopii, Torravio.Framework.AXForm form)
    {
      if (DevExpress.XtraPrinting.Preview.PrintDialogRunner.Instance?.GetType() !=
          typeof(Alvilia.Win.MyPrintDialogRunner))
      {
        DevExpress.XtraPrinting.Preview.PrintDialogRunner.Instance = new Alvilia.Win.MyPrintDialogRunner();
      }

      // Images are laid out without their embedded metadata or resolution.
      foreach (var pic in report.AllControls<XRPictureBox>())
      {
        pic.UseImageMetadata = false;
        pic.UseImageResolution = false;
      }

      using (var tool = new ReportPrintTool(report))
      {
        try
        {
          // The document is built first; the printer name, copies and collation are then set on
          // the tool before printing.
          tool.Report.CreateDocument();

          tool.PrintingSystem.ShowMarginsWarning = false;
          tool.PrintingSystem.ShowPrintStatusDialog = false;
          // The wait window is shown only for direct printing from a foreground thread.
          if (!sDotazem && !Thread.CurrentThread.IsBackground)
          {
            Torravio.Framework.SupervisorCore.ShowWaitWindow(Torravio.Framework.SupervisorCore.Translate("Probíhá tisk ..."));
          }

          var tiskarna = Alvilia.Aplikace.Role.RolePrihlasenehouzivatele?.Stredisko?.NazevTiskarnyStrediska;
          // A custom paper size uses the printer set for the user's centre, unless the program is
          // run by a programmer or no printer is configured.
          if (!Torravio.Framework.SupervisorCore.IsRunByProgrammer && report.PaperKind == DXPaperKind.Custom &&
              !string.IsNullOrWhiteSpace(tiskarna))
          {
            tool.PrinterSettings.PrinterName = tiskarna;
          }

          // pocetKopii is cast to short, and Collate keeps the pages of each copy together.
          tool.PrinterSettings.Copies = (short) pocetKopii;
          tool.PrinterSettings.Collate = true;
          if (sDotazem)
          {
            tool.PrintDialog();
          }
          else
          {
            tool.Print();
          }

          report?.Dispose();
        }
        catch (Exception e)
        {
          Torravio.Framework.SupervisorCore.ShowException(e);
        }

        // The wait form is hidden after both success and failure.
        Torravio.Framework.SupervisorCore.HideWaitForm();
      }
    }

    /// <summary>
    /// Opens the settings in an 800 by 800 modal dialog owned by the active form; without an active
    /// form nothing is shown. Column views get the table settings control, and every other
    /// serializable gets the form settings control.
    /// </summary>
    public override void ShowSettingForm(Torravio.Framework.Application.IAXSerializable serializable)
    {
      using (var f = new Alvilia.Win.AXDialogoveOkno())
      {
        var tff = System.Windows.Forms.Form.ActiveForm;
        if (tff != null)
        {
          Control uc = null;
          if (serializable is Torravio.Framework.Application.AXColumnsView)
          {
            var n = new NastaveniTabulky();
            n.Tabulka = (Torravio.Framework.Application.AXColumnsView) serializable;
            uc = n;
            if (tff is AXFormHlavniRibbon)
            {
              n.ParentAXForm = tff as AXFormHlavniRibbon;
            }
          }

          if (uc == null)
          {
            uc = new NastaveniFormuControl() {SerializableControl = serializable};
          }

          f.Controls.Add(uc);
          uc.Dock = DockStyle.Fill;
          f.Size = new Size(800, 800);
          f.StartPosition = FormStartPosition.CenterParent;
          f.ShowDialog(tff);
        }
      }
    }

    /// <summary>
    /// Maps exception types to dialogs. BalikoBotAddException lists each error message, and
    /// BalikoBotStatusException shows its code and is logged. Validation errors warn and log at
    /// Info. Other space exceptions show an Info icon for ActivationException severity and a
    /// warning otherwise. DokladNelzeZablokovatException only warns. Anything else is logged and
    /// shown in ExceptionForm.
    /// </summary>
    protected override void ShowExceptionInternal(Exception ex, Torravio.Framework.LogSeverityEnum severity, object data)
    {
      if (ex is BalikoBot.BalikoBotAddException)
      {
        Torravio.Framework.SupervisorCore.ShowDialogMessage(string.Join(Environment.NewLine,
          ((BalikoBot.BalikoBotAddException) ex).Errors.Select((x => x.Message))));
      }
      else if (ex is BalikoBot.BalikoBotStatusException)
      {
        Torravio.Framework.SupervisorCore.ShowDialogMessage(
          "Něco nefunguje jak má - " + ((BalikoBot.BalikoBotStatusException) ex).StatusCode + Environment.NewLine + ex.Message); 
        Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.Error);
      }
      else if (ex is Torravio.Framework.AXSpaceException)
      {
        var spaceEx = (Torravio.Framework.AXSpaceException) ex;
        if (ex is Torravio.Framework.AXValidationException)
        {
          Torravio.Framework.SupervisorCore.ShowDialogMessage(ex.Message, "Nesprávně zadané data", Torravio.Framework.SupervisorCore.AXDialogButtons.Ok,
            Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
          Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.Info);
        }
        else
        {
          Torravio.Framework.SupervisorCore.ShowDialogMessage(ex.Message, "Neúspěšný zápis do databáze", Torravio.Framework.SupervisorCore.AXDialogButtons.Ok,
            spaceEx.Severity == Torravio.Framework.LogSeverityEnum.ActivationException
              ? Torravio.Framework.SupervisorCore.AXDialogIcons.Info
              : Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
          Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.ActivationException);
        }
      }
      else if (ex is Alvilia.Aplikace.Forms.DokladNelzeZablokovatException)
      {
        Torravio.Framework.SupervisorCore.ShowDialogMessage(ex.Message,"Upozornění", Torravio.Framework.SupervisorCore.AXDialogButtons.Ok,
          Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
      }
      else
      {
        Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.ActivationException);
        // ExceptionForm is made top-level and shown modally, with the data object passed along.
        using (Torravio.Win.Forms.ExceptionForm f = new Torravio.Win.Forms.ExceptionForm())
        {
          f.TopLevel = true;
          f.ShowDialog(ex, data);
        }
      }
    }

    public override async Task<int?> GetUserRole(int oid)
    {
      return await base.GetUserRole(oid);
    }

    /// <summary>
    /// Writes exceptions as events. Validation errors go under "validace" with ActivationException
    /// severity. Other space exceptions go under "chyba" with their own Severity, and all others
    /// under "chyba" with the given severity. Null is ignored.
    /// </summary>
    protected override void LogExceptionInternal(Exception ex,
      Torravio.Framework.LogSeverityEnum severity = Torravio.Framework.LogSeverityEnum.ActivationException)
    {
      if (ex != null)
      {
        if (ex is Torravio.Framework.AXSpaceException)
        {
          var spaceEx = (Torravio.Framework.AXSpaceException) ex;
          if (ex is Torravio.Framework.AXValidationException)
          {
            LogEventInternal("validace", Torravio.Framework.AXExtensionsCore.ToStringAdv(ex), Torravio.Framework.LogSeverityEnum.ActivationException);
          }
          else
          {
            LogEventInternal("chyba", Torravio.Framework.AXExtensionsCore.ToStringAdv(ex), spaceEx.Severity);
          }
        }
        else
        {
          LogEventInternal("chyba", Torravio.Framework.AXExtensionsCore.ToStringAdv(ex), severity);
        }
      }
    }

    /// <summary>
    /// ModNavrhuZmenen fires only when the value actually changes, with null as the sender.
    /// </summary>
    public static bool ModNavrhu
    {
      get => _ModNavrhu;
      set
      {
        if (_ModNavrhu == value)
        {
          return;
        }

        _ModNavrhu = value;
        ModNavrhuZmenen?.Invoke(null, new EventArgs());
      }
    }
    private static bool _ModNavrhu;
    public static event EventHandler ModNavrhuZmenen;

    /// <summary>
    /// When the main window has a handle, the event is stored as a LogUdalosti on the UI thread
    /// through BeginInvoke, in its own session, so the caller does not wait for the save. Errors
    /// while queueing are swallowed, and the base logging runs in every case.
    /// </summary>
    protected override void LogEventInternal(string name, string result, Torravio.Framework.LogSeverityEnum severity)
    {
      try
      {
        if (Torravio.Win.SupervisorWin.MainForm?.ThisForm?.IsHandleCreated ?? false)
        {
          Torravio.Win.SupervisorWin.MainForm.ThisForm.BeginInvoke(new Action(() =>
          {
            using var session = Torravio.Framework.SupervisorCore.GetSession();
            Alvilia.Aplikace.LogUdalosti ev = new Alvilia.Aplikace.LogUdalosti(session);
            ev.PotlacitPopisy = true;
            ev.Nazev = name;
            ev.Text = result;
            ev.Dulezitost = severity;
            // For ActivationException severity with UkladatObrazovkyUChyb on, a bitmap the size of
            // the active form's screen is filled from the screen starting at 0,0. A failure there
            // is logged, and the event is still saved.
            if (severity == Torravio.Framework.LogSeverityEnum.ActivationException && UkladatObrazovkyUChyb)
            {
              try
              {
                var form = System.Windows.Forms.Form.ActiveForm;
                if (form != null)
                {
                  var screen = System.Windows.Forms.Screen.FromControl(form);
                  var screenshot = new System.Drawing.Bitmap(screen.Bounds.Width,
                    screen.Bounds.Height);
                  System.Drawing.Graphics.FromImage(screenshot).CopyFromScreen(0,
                    0, 0, 0, screenshot.Size);
                }
              }
              catch (Exception e)
              {
                Torravio.Framework.SupervisorCore.LogException(e, Torravio.Framework.LogSeverityEnum.Error);
              }
            }

            ev.Save();
          }));
        }
      }
      catch
      {
      }

      base.LogEventInternal(name, result, severity);
    }

    private static bool UkladatObrazovkyUChyb { get; set; } = true;

    protected override Torravio.Framework.SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
      Torravio.Framework.SupervisorCore.AXDialogButtons buttons = Torravio.Framework.SupervisorCore.AXDialogButtons.Ok, Torravio.Framework.SupervisorCore.AXDialogIcons? icon = null)
    {
      return base.ShowDialogMessageInternal(message, caption, buttons, icon);
    }

    /// <summary>
    /// Overlay handle and the control it covers, used when newwaitwindow is true; (null, null)
    /// while no overlay is shown.
    /// </summary>
    private static (IOverlaySplashScreenHandle, Control) waitform;

    /// <summary>
    /// Stores the new caption and description under the lock, with null keeping the previous value.
    /// It then asks the UI thread to show or update the window. All exceptions are swallowed.
    /// </summary>
    public override void ShowWaitWindowPlatform(string caption, string description)
    {
      try
      {
          lock (waitformlock)
          {
            if (caption != null)
            {
              waitformcaption = caption;
            }

            if (description != null)
            {
              waitformdescription = description;
            }
          }

          InvokeWaitWindowOnUiThread(ShowWaitWindowPlatformCore);
      }
      catch
      {
      }
    }

    private static bool waitformshown = false;
    private static object waitformlock = new object();
    /// <summary>
    /// Decremented by HideWaitFormPlatform but never below zero; HideWaitWindowPlatformCore closes
    /// the window only while the count is zero.
    /// </summary>
    private static int waitformrequestcount = 0;
    private static string waitformcaption;
    private static string waitformdescription;
    /// <summary>
    /// Window that the default wait form was shown over, used to detect a change of owner.
    /// </summary>
    private static Form waitformowner;
    private static Torravio.Win.Controls.AXWaitCancelForm waitCancelForm;
    private static object waitCancelFormLock = new object();

    /// <summary>
    /// The decrement happens at once under the lock. The close is queued to the UI thread, and it
    /// reads the count again when it runs.
    /// </summary>
    public override void HideWaitFormPlatform()
    {
      lock (waitformlock)
      {
        if (waitformrequestcount > 0)
        {
          waitformrequestcount--;
        }
      }

      InvokeWaitWindowOnUiThread(HideWaitWindowPlatformCore);
    }

    // Spustí čekací okno s tlačítkem "Vzdát to".
    public override System.Threading.CancellationTokenSource ShowWaitWindowWithCancelPlatform(string caption, string description, string cancelButtonText)
    {
      // The token source is created and returned at once. The form is created later on the UI
      // thread and receives the same source. Any previous cancel window is closed first, so at
      // most one exists. Without a main window the source is still returned, but no window
      // appears.
      var cts = new System.Threading.CancellationTokenSource();
      InvokeWaitWindowOnUiThread(() =>
      {
        lock (waitCancelFormLock)
        {
          waitCancelForm?.Close();
          waitCancelForm = null;

          var owner = GetWaitWindowOwner();
          var form = new Torravio.Win.Controls.AXWaitCancelForm(caption, description, cancelButtonText, cts);

          if (owner?.IsHandleCreated == true)
          {
            form.Show(owner);
          }
          else
          {
            form.Show();
          }

          waitCancelForm = form;
        }
      });
      return cts;
    }

    // Zavře čekací okno s Cancel.
    public override void HideWaitWindowWithCancelPlatform()
    {
      InvokeWaitWindowOnUiThread(() =>
      {
        lock (waitCancelFormLock)
        {
          waitCancelForm?.Close();
          waitCancelForm = null;
        }
      });
    }

    // Jednotné marshalování na UI thread přes hlavní okno.
    private void InvokeWaitWindowOnUiThread(Action action)
    {
      // The action is dropped when there is no live main window. Before the handle exists
      // BeginInvoke cannot be used, so the action runs only when already on the window's thread.
      // Otherwise BeginInvoke queues it without waiting, or it runs directly when already on the
      // UI thread.
      var mainForm = Torravio.Win.SupervisorWin.MainForm?.ThisForm;
      if (mainForm == null || mainForm.IsDisposed)
      {
        return;
      }

      if (!mainForm.IsHandleCreated)
      {
        if (!mainForm.InvokeRequired)
        {
          action();
        }

        return;
      }

      if (mainForm.InvokeRequired)
      {
        mainForm.BeginInvoke(new System.Windows.Forms.MethodInvoker(action));
      }
      else
      {
        action();
      }
    }

    // Preferuje aktuálně aktivní okno (typicky dialog "Procesování..."),
    // aby čekací karta byla vidět nad dialogem, který ji vytvořil.
    private Form GetWaitWindowOwner()
    {
      // Falls back from the active form to the visible main window, and finally to the main window
      // even when it is hidden. A minimised or hidden active form is passed over.
      var active = Form.ActiveForm;

      // Okno nabíhání systému a samotné progress okno nechceme jako owner.
      if (active is FormNabihaniSystemu || active is Torravio.Win.Controls.AXProgressForm ||
          active?.IsDisposed == true)
      {
        active = null;
      }

      if (active?.Visible == true && active.WindowState != FormWindowState.Minimized)
      {
        return active;
      }

      if (Torravio.Win.SupervisorWin.MainForm?.ThisForm?.IsDisposed == false &&
          Torravio.Win.SupervisorWin.MainForm.ThisForm.Visible)
      {
        return Torravio.Win.SupervisorWin.MainForm.ThisForm;
      }
      return Torravio.Win.SupervisorWin.MainForm?.ThisForm;
    }

    /// <summary>
    /// Caption and description are copied under the lock, so a concurrent ShowWaitWindowPlatform
    /// cannot change them in the middle of an update.
    /// </summary>
    private void ShowWaitWindowPlatformCore()
    {
      try
      {
        string caption, description;
        lock (waitformlock)
        {
          caption = waitformcaption;
          description = waitformdescription;
        }

        if (!newwaitwindow)
        {
          DevExpress.XtraSplashScreen.SplashScreenManager.ActivateParentOnSplashFormClosing = false;
          DevExpress.XtraSplashScreen.SplashScreenManager.ActivateParentOnWaitFormClosing = false;

          var owner = GetWaitWindowOwner();
          // A new owner while the wait form is visible closes and reopens it, so the form appears
          // over the newest dialog. The form opens only over an owner that has a handle. Caption
          // and description are applied whenever the form is visible.
          var ownerChanged = owner != null && waitformowner != null && owner != waitformowner;

          lock (waitformlock)
          {
            try
            {
              if (ownerChanged &&
                  DevExpress.XtraSplashScreen.SplashScreenManager.Default?.IsSplashFormVisible == true)
              {
                // Nový dialog / formulář se objevil, než jsme stihli okno zavřít.
                DevExpress.XtraSplashScreen.SplashScreenManager.CloseDefaultWaitForm();
                waitformshown = false;
                waitformowner = null;
              }

              if (DevExpress.XtraSplashScreen.SplashScreenManager.Default?.IsSplashFormVisible != true &&
                  owner?.IsHandleCreated == true)
              {
                DevExpress.XtraSplashScreen.SplashScreenManager.ShowForm(owner, typeof(Torravio.Win.Controls.AXProgressForm));
                waitformshown = DevExpress.XtraSplashScreen.SplashScreenManager.Default?.IsSplashFormVisible == true;
                waitformowner = waitformshown ? owner : null;
              }

              if (DevExpress.XtraSplashScreen.SplashScreenManager.Default?.IsSplashFormVisible == true)
              {
                waitformshown = true;
                if (caption != null)
                {
                  DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormCaption(caption);
                }

                if (description != null)
                {
                  DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormDescription(description);
                }
              }
              else
              {
                waitformshown = false;
              }
            }
            catch
            {
              waitformshown = false;
              waitformowner = null;
            }
          }
        }
        else
        {
          var owner = GetWaitWindowOwner();
          if (owner != null)
          {
            // Overlay mode keeps a single overlay: a different owner closes the old overlay and
            // covers the new owner.
            if (waitform.Item1 == null || owner != waitform.Item2)
            {
              if (waitform.Item1 != null)
              {
                SplashScreenManager.CloseOverlayForm(waitform.Item1);
              }

              waitform = (SplashScreenManager.ShowOverlayForm(owner, null, null, null, null, 0, null,
                (IOverlayWindowPainter) null), owner);
            }
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Closes nothing while requests remain. Otherwise the overlay or the default wait form is
    /// closed and the shared state reset; failures are swallowed.
    /// </summary>
    private void HideWaitWindowPlatformCore()
    {
      try
      {
        int count;
        lock (waitformlock)
        {
          count = waitformrequestcount;
        }

        if (count > 0)
        {
          return;
        }

        if (newwaitwindow)
        {
          if (waitform.Item1 != null)
          {
            SplashScreenManager.CloseOverlayForm(waitform.Item1);
          }

          waitform = (null, null);
        }
        else
        {
          waitformshown = false;
          waitformowner = null;
          lock (waitformlock)
          {
            try
            {
              if (DevExpress.XtraSplashScreen.SplashScreenManager.Default?.IsSplashFormVisible == true)
              {
                DevExpress.XtraSplashScreen.SplashScreenManager.CloseDefaultWaitForm();
              }
            }
            catch
            {
            }
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Modal parameter entry. OK maps to OK, and every other result, including closing the window,
    /// maps to Cancel.
    /// </summary>
    protected override Torravio.Framework.SupervisorCore.AXDialogResultEnum AskForParameters(Torravio.Framework.AXParametersDialogForm parameters)
    {
      using (FormZadaniParametru f = new FormZadaniParametru() {Parameters = parameters})
      {
        var tff = System.Windows.Forms.Form.ActiveForm;
        var rcf = DialogResult.OK;
        if (tff != null)
        {
          f.StartPosition = FormStartPosition.CenterParent;
          rcf = f.ShowDialog(tff);
        }
        else
        {
          CenterOnOwnerScreen(f, null);
          rcf = f.ShowDialog();
        }

        if (rcf == DialogResult.OK)
        {
          return Torravio.Framework.SupervisorCore.AXDialogResultEnum.OK;
        }
        else
        {
          return Torravio.Framework.SupervisorCore.AXDialogResultEnum.Cancel;
        }
      }
    }

    /// <summary>
    /// Both overloads create a new UlohaContainer on each call: one from a task with an optional
    /// session and serialization, the other from an existing form.
    /// </summary>
    public override Torravio.Win.IAXFormContainer GetFormContainer(Torravio.Framework.AXFormTask task,
      Torravio.Framework.AXSpace session = null, Torravio.Framework.IAXSerialization serialization = null)
    {
      return new UlohaContainer(task, session, serialization);
    }
    
    public override Torravio.Win.IAXFormContainer GetFormContainer(Torravio.Framework.AXForm form)
    {
      return new UlohaContainer(form);
    }

    /// <summary>
    /// A modal preview is owned by the active form and disposed when it closes; a non-modal preview
    /// is not disposed here.
    /// </summary>
    public void PrintPrevievInPlatform(Torravio.Framework.AXReport report, Torravio.Framework.AXForm form, bool dialog = false)
    {
      var prevos = new AXReportViewerForm();
      if (dialog)
      {
        prevos.ShowDialog(report, form, System.Windows.Forms.Form.ActiveForm);
        prevos.Dispose();
      }
      else
      {
        prevos.Show(report, form);
      }
    }

    /// <summary>
    /// Copies the row-colouring setting to the grid's static flag; reading NastaveniProgramu here
    /// also loads the settings if needed.
    /// </summary>
    internal static void PredSpustenim()
    {
      Torravio.Win.Controls.AXGridView.IsEvenOddColorized = SupervisorKlasikWin.NastaveniProgramu.Vzhled.BarevneRozliseniRadkuTabulek;
    }

    /// <summary>
    /// Extends the base control factory. Only when the base returns null is a control chosen, by
    /// the local type name of the data field and, for AXCustomControl, by ControlTypeName. Unknown
    /// names fall through to the IPodminkaSestavy check, and otherwise null is returned.
    /// </summary>
    public override Control GetControl(Torravio.Framework.Application.AXControl dataField, Torravio.Win.Controls.AXLayoutItemControl item)
    {
      Control control = base.GetControl(dataField, item);
      if (control == null)
      {
        if (dataField != null)
        {
          switch (Torravio.Framework.AXExtensionsCore.GetLocalName(dataField.GetType()))
          {
            case "AXExplorerControl":
            {
              var ad = dataField as Torravio.Framework.Application.AXExplorerControl;
              if (ad != null)
              {
                item.TextVisible = false;
                // LocalFiles selects AXExplorer; otherwise the data-bound AXExplorerWinControl is
                // used.
                if (ad.LocalFiles)
                {
                  return new AXExplorer(ad) {Name = dataField.Name};
                }

                return new AXExplorerWinControl() {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField, Name = dataField.Name};
              }

              break;
            }
            case "AXFormControl":
              item.TextVisible = false;
              return new AXUlohaContainerExteded()
                {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField, LayoutItem = item, Name = dataField.Name};
            case "AXNastenkaControl":
              item.TextVisible = false;
              return new AXNastenkaWinControl()
                {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField, LayoutItem = item, Name = dataField.Name};
            case "FiltrControl":
              item.TextVisible = false;
              return new AXPojmenovaneFiltryControl()
                {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField, Name = dataField.Name};
            case "AXVyberRadyControl":
              item.TextVisible = false;
              return new AXDokladWinControl()
                {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField, Name = dataField.Name};
            case "AXCustomControl":
            {
              var c = (Torravio.Framework.Application.AXCustomControl) dataField;
              if (c.ControlTypeName == "DochazkaNastenkaControl")
              {
                return new DochazkaNastenkaControl() {AXControl = dataField};
              }
              else if (c.ControlTypeName == "pdf")
              {
                return new PDFSimpleViewer() {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField};
              }
              else if (c.ControlTypeName == "document" || c.ControlTypeName == "DocumentViewer")
              {
                return new DocumentViewer() {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField};
              }
              else if (c.ControlTypeName == "map")
              {
                return new PostovniAdresaMapaControl() {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField};
              }
              else if (c.ControlTypeName == "excel")
              {
                return new ExcelSimpleViewer() {AXComponent = (Torravio.Framework.Application.AXDataComponent) dataField};
              }
              
              break;
            }
          }

          if (dataField is Alvilia.Aplikace.Forms.IPodminkaSestavy)
          {
            return new PodminkaFiltruWin((Alvilia.Aplikace.Forms.IPodminkaSestavy) dataField) {Name = dataField.Name};
          }
        }
      }

      return control;
    }

    /// <summary>
    /// Unknown names, including null, give RezervaceConrol.
    /// </summary>
    public override Torravio.Win.IAXCustomGrid GetCustomGridInternal(string customGridTypeName)
    {
      if (customGridTypeName == "map")
      {
        return new ObjednavkyOnMap();
      }
      if (customGridTypeName == "dovolene")
      {
       return new RozvrhDovoleneControl();
      }
      if (customGridTypeName == "smeny")
      {
        return new RozvrhSmenControl();
      }
      return new RezervaceConrol();
    }

    public void UkazSestavu(Torravio.Framework.IAXSerialization nastaveni, Torravio.Framework.AXForm form, bool designer)
    {
    }

    /// <summary>
    /// Asks for an image, converts it to greyscale and saves it under a name chosen in a save
    /// dialog. Cancelling either dialog stops without saving.
    /// </summary>
    [Torravio.Framework.GodFunction]
    public static void ConverToGraysScale()
    {
      OpenFileDialog op = new OpenFileDialog();
      if (op.ShowDialog() == DialogResult.OK)
      {
        Bitmap image = new Bitmap(op.FileName);
        SaveFileDialog df = new SaveFileDialog();
        if (df.ShowDialog() == DialogResult.OK)
        {
          Torravio.Graphics.Images.ConvertToGrayscale(image).Save(df.FileName);
        }
      }
    }

    /// <summary>
    /// Values that are not DatovyObjekt are ignored. The info form is non-modal and is owned by the
    /// active form when there is one.
    /// </summary>
    public void ShowDataInfoForm(object info)
    {
      if (info is Alvilia.Aplikace.DatovyObjekt)
      {
        InformaceODatovemObjektuForm f = new InformaceODatovemObjektuForm();
        f.Data = (Alvilia.Aplikace.DatovyObjekt) info;
        f.StartPosition = FormStartPosition.CenterParent;
        var t = System.Windows.Forms.Form.ActiveForm;
        if (t != null)
        {
          f.Show(t);
        }
        else
        {
          f.Show();
        }
      }
    }

    /// <summary>
    /// Program data folder shared by all users; the user library path is built from it.
    /// </summary>
    public string CestaProgramData
    {
      get { return Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "//Torravio//Klasik"; }
    }

    public string CestaKUzivatelskeKnihovne
    {
      get { return CestaProgramData + "//Uzivatel.dll"; }
    }

    /// <summary>
    /// Registers report storage, filter functions and string aggregation, sets the Outlook helper
    /// and runs NaplnGPSPost, all before the base startup.
    /// </summary>
    public override void OnStarting()
    {
      
      DevExpress.XtraReports.Extensions.ReportStorageExtension.RegisterExtensionGlobal(
        new Torravio.Framework.AXReportStorage(new Torravio.Framework.AxResportStorage()));
      
      // These registrations let the DevExpress filter editors accept the three function names,
      // with bool or int result types.
      DevExpress.XtraEditors.Filtering.FilterControlViewInfo.AddKnownFunction("JePrihlasenyUzivatel",
        "JePrihlasenyUzivatel", typeof(bool));
      DevExpress.XtraEditors.Filtering.FilterControlViewInfo.AddKnownFunction("PocetPracovnichDnuVmesiciPred",
        "PocetPracovnichDnuVmesiciPred", typeof(int));
      DevExpress.XtraEditors.Filtering.FilterControlViewInfo.AddKnownFunction("PocetPracovnichDnuVmesici",
        "PocetPracovnichDnuVmesici", typeof(int));
      Alvilia.Aplikace.StringAggAgregace.Register();

      Alvilia.Aplikace.OutlookSchemaSynchronizace.OutlooklHelper = new Alvilia.Win.MSOfficeSynchronizace.OutlookHelperInstance();

      Alvilia.Aplikace.BLReinstalace.NaplnGPSPost();
      base.OnStarting();
      // The platform opens its login here (SupervisorCore.OnStarting); the message loop runs until Exit.
      ShowLoginForm();
      Application.Run();
    }

    protected override void ExitInternal()
    {
      Application.Exit();
    }

    /// <summary>
    /// Regenerates native images for the program on a background thread: ngen uninstall, then ngen
    /// install, each run elevated through the runas verb and awaited. A success message follows.
    /// Any failure, such as a refused elevation prompt, is swallowed.
    /// </summary>
    public static void NGEN()
    {
      new System.Threading.Thread(() =>
      {
        try
        {
          var path = Application.StartupPath;
          var win = Environment.GetEnvironmentVariable("WINDIR");
          System.Threading.Thread.CurrentThread.IsBackground = true;
          System.Diagnostics.Process ngen = new Process();
          Directory.SetCurrentDirectory(path);
          ngen.EnableRaisingEvents = false;
          ngen.StartInfo.CreateNoWindow = false;
          ngen.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
          ngen.StartInfo.FileName = win + @"\Microsoft.NET\Framework64\v4.0.30319\ngen.exe";
          ngen.StartInfo.Arguments = "uninstall " + Application.ProductName + ".exe /nologo /silent";
          ngen.StartInfo.UseShellExecute = true;
          ngen.StartInfo.Verb = "runas";
          ngen.Start();
          ngen.WaitForExit();
          ngen.StartInfo.FileName = win + @"\Microsoft.NET\Framework64\v4.0.30319\ngen.exe";
          ngen.StartInfo.Arguments = "install " + Application.ProductName + ".exe /nologo /silent";
          ngen.Start();
          ngen.WaitForExit();
          Torravio.Framework.SupervisorCore.ShowDialogMessage("Zrychlené nabíhání úspěšně nastaveno.");
        }
        catch
        {
        }
      }).Start();
    }


    /// <summary>
    /// HTML-encodes the text first, so markup typed by the user stays text, and then turns each
    /// line break into a paragraph break: "a&lt;b\nc" becomes
    /// "&lt;p&gt;a&amp;lt;b&lt;/p&gt;&lt;p&gt;c&lt;/p&gt;". A \r\n pair is replaced first, so it
    /// counts as one break. Null or empty input gives an empty string.
    /// </summary>
    public static string ConvertPlainTextToHtml(string plainText)
    {
      if (string.IsNullOrEmpty(plainText))
      {
        return string.Empty;
      }

      string html = System.Net.WebUtility.HtmlEncode(plainText);


      html = html.Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\r", "<br>");


      html = $"<p>{html.Replace("<br>", "</p><p>")}</p>";

      return html;
    }

    /// <summary>
    /// Captures a signature from the first signotec pad into a PNG at path. A pad with a display
    /// shows a title, a description and three buttons, and the code waits up to one minute for a
    /// button. A pad without a display relies on a dialog. The result is true only when the image
    /// was saved; the device is closed and the wait form hidden in every case.
    /// </summary>
    protected override async Task<bool> GetSignotecSignInternal(string path, string name, string description)
    {
      if (description == null)
      {
        description = "";
      }

      var pad = new signotec.STPadLibNet.STPadLib();
      try
      {
        
        Console.WriteLine("Připojování k podpisovému tabletu...");

        // When no pad is connected an exception is thrown, which the general catch logs before
        // false is returned.
        if (pad.DeviceGetCount() <= 0)
          {
              throw new System.Exception("Podpisový tablet nenalezen");
          }
        
        pad.DeviceOpen(0);

        bool hasScreen = pad.DeviceGetCapabilities(0).HasDisplay;
        if (hasScreen)
        {
          int W = pad.DisplayWidth;
          int H = pad.DisplayHeight;
          // With a 640 by 480 display, buttons are 72 high and rows 38. The signing area starts at
          // y 114 and is 294 high, each button is 213 wide, and the OK button starts at x 426.
          int btnH = (int) (H * 0.15f);
          int rowH = (int) (H * 0.08f);
          var area = new Rectangle(0, rowH * 3, W, H - btnH - rowH * 3);
          RedrawScreen(pad, name, description, area);

          // --- register buttons as SENSOR hot-spots (not draw buttons)
          pad.SensorClearHotSpots();
          pad.SensorSetSignRect(area.X, area.Y, area.Width, area.Height);
          var btnCancel = new Rectangle(0, H - btnH, W / 3, btnH);
          var btnClear = new Rectangle(W / 3, H - btnH, W / 3, btnH);
          var btnOk = new Rectangle(2 * W / 3, H - btnH, W / 3, btnH);

          int BTN_CANCEL = pad.SensorAddHotSpot(btnCancel.X, btnCancel.Y, btnCancel.Width, btnCancel.Height);
          int BTN_CLEAR = pad.SensorAddHotSpot(btnClear.X, btnClear.Y, btnClear.Width, btnClear.Height);
          int BTN_OK = pad.SensorAddHotSpot(btnOk.X, btnOk.Y, btnOk.Width, btnOk.Height);

          var tcs = new TaskCompletionSource();
          pad.SensorHotSpotPressed += (sender, e) =>
          {
            try
            {
              // Cancel clears the pad and cancels the task. Clear redraws the screen, registers
              // the hot spots again, takes their new ids and restarts signing. OK confirms and
              // saves the image.
              if (e.hotSpotId == BTN_CANCEL)
              {
                pad.SignatureCancel();
                pad.DisplayErase();
                pad.SensorClearHotSpots();
                tcs.SetCanceled();
              }
              else if (e.hotSpotId == BTN_CLEAR)
              {
                pad.SignatureCancel();
                pad.DisplayErase();
                RedrawScreen(pad, name, description, area);
                pad.SensorClearHotSpots();
                BTN_CANCEL = pad.SensorAddHotSpot(btnCancel.X, btnCancel.Y, btnCancel.Width, btnCancel.Height);
                BTN_CLEAR = pad.SensorAddHotSpot(btnClear.X, btnClear.Y, btnClear.Width, btnClear.Height);
                BTN_OK = pad.SensorAddHotSpot(btnOk.X, btnOk.Y, btnOk.Width, btnOk.Height);
                pad.SignatureStart(); // new session
              }
              else if (e.hotSpotId == BTN_OK)
              {
                pad.SignatureConfirm();
                try
                {
                  var iw = signotec.STPadLibNet.SignatureImageFlag.DataUrlEmbedInfo | 
                           signotec.STPadLibNet.SignatureImageFlag.DataUrlEmbedTimestamp;
    
                  // The image is saved in blue at the signing area's size. A library error fails
                  // the task, is logged and is reported to the user.
                  pad.SignatureSaveAsFileEx(path, 300, area.Width, area.Height, System.Drawing.Imaging.ImageFormat.Png, 2, Color.Blue,iw);
                  tcs.TrySetResult();
                } catch (signotec.STPadLibNet.STPadException ex) {
                  tcs.TrySetException(ex);
                  Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.Error);
                  Torravio.Framework.SupervisorCore.ShowDialogMessage(Torravio.Framework.SupervisorCore.Translate("Uživatel se nepodepsal"), Torravio.Framework.SupervisorCore.Translate("Podpis"));
                }
              }
            }
            catch (Exception ex)
            {
              Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.Error);
              tcs.TrySetException(ex);
            }
          };

          pad.SignatureStart();
          Torravio.Framework.SupervisorCore.ShowWaitWindow(Torravio.Framework.SupervisorCore.Translate("Čekám na podpis"), null);
          // Waits for whichever comes first, a button result or the one-minute delay. Only
          // successful completion counts, so cancel, failure and timeout all return false.
          await Task.WhenAny(tcs.Task, Task.Delay(1 * 60_000));
          return tcs.Task.Status == TaskStatus.RanToCompletion;
        }
        else
        {
          pad.DisplayErase();
          pad.SensorClearHotSpots();
          pad.SignatureStart();
          // Without a display, the user signs and then confirms in an OK/Cancel dialog; Cancel
          // returns false.
          if (Torravio.Framework.SupervisorCore.ShowDialogMessage(Torravio.Framework.SupervisorCore.Translate("Nyní podepište a pak stiskněte OK"),
                Torravio.Framework.SupervisorCore.Translate("Podpis"),
                Torravio.Framework.SupervisorCore.AXDialogButtons.OKCancel) == Torravio.Framework.SupervisorCore.AXDialogResultEnum.OK)
          {
            pad.SignatureConfirm();
            
            var iw = signotec.STPadLibNet.SignatureImageFlag.DataUrlEmbedInfo | 
                     signotec.STPadLibNet.SignatureImageFlag.DataUrlEmbedTimestamp;
          
            
            // The image goes to a unique temp file, which is copied over path and then deleted;
            // errors during deletion are ignored.
            var tmpPath = Path.Combine(Path.GetTempPath(), $"sign_{Guid.NewGuid():N}.png");
            try
            {
              pad.SignatureSaveAsFileEx(tmpPath, 300, pad.DisplayWidth, pad.DisplayHeight, System.Drawing.Imaging.ImageFormat.Png, 2, Color.Black, iw);
              File.Copy(tmpPath, path, overwrite: true);
            }
            finally
            {
              try
              {
                File.Delete(tmpPath);
              }
              catch
              {
              }
            }

            return true;
          }
        }
      }
      catch (TaskCanceledException)
      {
        Torravio.Framework.SupervisorCore.ShowDialogMessage(Torravio.Framework.SupervisorCore.Translate("Uživatel zrušil podpis "),
          Torravio.Framework.SupervisorCore.Translate("Podpis"));
      }
      catch (Exception ex)
      {
        Torravio.Framework.SupervisorCore.LogException(ex, Torravio.Framework.LogSeverityEnum.Error);
      }
      finally
      {
        try
        {
          pad.DeviceClose(0);
        }
        catch
        {
        }

        Torravio.Framework.SupervisorCore.HideWaitForm();
      }

      return false;
    }

    /// <summary>
    /// Erases the display and draws the title in the first row, the description in the next two
    /// rows and the three labelled buttons across the bottom 15 percent, using the same proportions
    /// as the caller.
    /// </summary>
    private static void RedrawScreen(signotec.STPadLibNet.STPadLib pad, string title, string description,
      Rectangle signArea)
    {
      pad.DisplayErase();

      int H = pad.DisplayHeight;
      int W = pad.DisplayWidth;
      int btnH = (int) (H * 0.15f);
      int rowH = (int) (H * 0.08f);

      // Title
      pad.DisplaySetTextInRect(10, 0,
        W - 20, rowH,
        signotec.STPadLibNet.TextAlignment.Left,
        title ?? "");

      // Description
      pad.DisplaySetTextInRect(10, rowH,
        W - 20, rowH * 2,
        signotec.STPadLibNet.TextAlignment.Left,
        description ?? "");

      var bCancel = new Rectangle(0, H - btnH, W / 3, btnH);
      var bClear = new Rectangle(W / 3, H - btnH, W / 3, btnH);
      var bOk = new Rectangle(2 * W / 3, H - btnH, W / 3, btnH);
      DrawButton(pad, bCancel, "Zrušit");
      DrawButton(pad, bClear, "Smazat");
      DrawButton(pad, bOk, "Potvrdit");
    }

    private static void DrawButton(signotec.STPadLibNet.STPadLib pad, Rectangle r, string text)
    {
      pad.DisplaySetTextInRect(r.X, r.Y, r.Width, r.Height,
        signotec.STPadLibNet.TextAlignment.CenterCenteredVertically, text);
    }

    /// <summary>
    /// Splits text at spaces into lines whose length, counting one separating space, stays within
    /// maxCharsPerLine. For "aa bb cc" and 5, "aa bb" fits exactly (2 + 2 + 1), and then "cc"
    /// starts a new line. Blank text yields nothing.
    /// </summary>
    private static IEnumerable<string> Wrap(string text, int maxCharsPerLine)
    {
      if (string.IsNullOrWhiteSpace(text)) yield break;
      var words = text.Split(' ');
      var line = new System.Text.StringBuilder();
      foreach (var w in words)
      {
        if (line.Length + w.Length + 1 > maxCharsPerLine)
        {
          yield return line.ToString();
          line.Clear();
        }

        if (line.Length > 0) line.Append(' ');
        line.Append(w);
      }
      if (line.Length > 0) yield return line.ToString();
    }
  }
}
