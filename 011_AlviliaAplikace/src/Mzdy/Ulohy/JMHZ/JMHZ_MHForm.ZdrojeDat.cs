/*
 * Part of the JMHZ_MHForm partial class that fills the form's set of data-source fields in a
 * single initialization step. One method creates an AXDataObjectDataSource for each field, passing
 * the form itself and a string key, and then calls NastavAktualniFormularOsoby with 0. The fields
 * are declared elsewhere in the class, so this part only assigns them. Code that reads the fields
 * depends on this method having run first.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Assigns a new object to every field listed on each call, so a second call replaces the
        /// previously stored instances instead of reusing them. Nothing is checked before
        /// assignment. Once the method returns normally, every field it assigns holds a non-null
        /// object, because each value comes from a constructor call.
        /// </summary>
        private void InicializujFormulareOsobDataSource()
        {
            // Each key is the field's name with the datasource prefix replaced by ds. For example,
            // field datasourceBezPriznakuPrijmy gets key dsBezPriznakuPrijmy. Every line below
            // keeps this pairing, and a new source should follow the same pattern so that field
            // and key stay matched.
            datasourceBezPriznaku = new AXDataObjectDataSource(this, "dsBezPriznaku");
            datasourceBezPriznakuIdentifikace = new AXDataObjectDataSource(this, "dsBezPriznakuIdentifikace");
            datasourceBezPriznakuSouhrnDataZec = new AXDataObjectDataSource(this, "dsBezPriznakuSouhrnDataZec");
            datasourceBezPriznakuPrijmy = new AXDataObjectDataSource(this, "dsBezPriznakuPrijmy");
            datasourceBezPriznakuPrispevekZamestnavatele = new AXDataObjectDataSource(this, "dsBezPriznakuPrispevekZamestnavatele");
            datasourceBezPriznakuZalohaNaDan = new AXDataObjectDataSource(this, "dsBezPriznakuZalohaNaDan");
            datasourceBezPriznakuZvlastniSazbaDane = new AXDataObjectDataSource(this, "dsBezPriznakuZvlastniSazbaDane");
            datasourceBezPriznakuProhlaseniPoplatnikaDane = new AXDataObjectDataSource(this, "dsBezPriznakuProhlaseniPoplatnikaDane");
            datasourceBezPriznakuZvyhodneniDetiMesic = new AXDataObjectDataSource(this, "dsBezPriznakuZvyhodneniDetiMesic");
            datasourceBezPriznakuRocniUhrny = new AXDataObjectDataSource(this, "dsBezPriznakuRocniUhrny");
            datasourceBezPriznakuVysledekRocnihoZuctovani = new AXDataObjectDataSource(this, "dsBezPriznakuVysledekRocnihoZuctovani");
            datasourceBezPriznakuRocniSlevaNaPartnera = new AXDataObjectDataSource(this, "dsBezPriznakuRocniSlevaNaPartnera");
            datasourceBezPriznakuRocniZvyhodneniNaDeti = new AXDataObjectDataSource(this, "dsBezPriznakuRocniZvyhodneniNaDeti");
            datasourceBezPriznakuMzdaCista = new AXDataObjectDataSource(this, "dsBezPriznakuMzdaCista");
            datasourceBezPriznakuSrazky = new AXDataObjectDataSource(this, "dsBezPriznakuSrazky");
            datasourceBezPriznakuZdravPojZamestnavatel = new AXDataObjectDataSource(this, "dsBezPriznakuZdravPojZamestnavatel");
            datasourceBezPriznakuZdravPojZamestnanec = new AXDataObjectDataSource(this, "dsBezPriznakuZdravPojZamestnanec");
            datasourceBezPriznakuPojisteni = new AXDataObjectDataSource(this, "dsBezPriznakuPojisteni");
            datasourceBezPriznakuTrvani = new AXDataObjectDataSource(this, "dsBezPriznakuTrvani");
            datasourceBezPriznakuVymerovaciZaklad = new AXDataObjectDataSource(this, "dsBezPriznakuVymerovaciZaklad");
            datasourceBezPriznakuPojisteniZamestnanec = new AXDataObjectDataSource(this, "dsBezPriznakuPojisteniZamestnanec");
            datasourceBezPriznakuPojisteniZamestnavatel = new AXDataObjectDataSource(this, "dsBezPriznakuPojisteniZamestnavatel");
            // The three ELDP-named sources, list, rows and the main one, are created back to back.
            // Each is still stored in its own field, so the order here only fixes the order of
            // constructor calls.
            datasourceBezPriznakuEldpSeznam = new AXDataObjectDataSource(this, "dsBezPriznakuEldpSeznam");
            datasourceBezPriznakuEldpRadky = new AXDataObjectDataSource(this, "dsBezPriznakuEldpRadky");
            datasourceBezPriznakuEldp = new AXDataObjectDataSource(this, "dsBezPriznakuEldp");
            datasourceBezPriznakuEldpVylouceneDny = new AXDataObjectDataSource(this, "dsBezPriznakuEldpVylouceneDny");
            datasourceBezPriznakuVykonavanaPozice = new AXDataObjectDataSource(this, "dsBezPriznakuVykonavanaPozice");
            datasourceBezPriznakuMistoVykonuPrace = new AXDataObjectDataSource(this, "dsBezPriznakuMistoVykonuPrace");
            datasourceBezPriznakuFondPracovniDoby = new AXDataObjectDataSource(this, "dsBezPriznakuFondPracovniDoby");
            datasourceBezPriznakuPrubehZamestnani = new AXDataObjectDataSource(this, "dsBezPriznakuPrubehZamestnani");
            datasourceBezPriznakuOdpracovaneDny = new AXDataObjectDataSource(this, "dsBezPriznakuOdpracovaneDny");
            datasourceBezPriznakuOdpracovaneHodiny = new AXDataObjectDataSource(this, "dsBezPriznakuOdpracovaneHodiny");
            datasourceBezPriznakuRozpadOdpracovanychHodin = new AXDataObjectDataSource(this, "dsBezPriznakuRozpadOdpracovanychHodin");
            datasourceBezPriznakuRiziko = new AXDataObjectDataSource(this, "dsBezPriznakuRiziko");
            datasourceBezPriznakuNeodpracovaneHodiny = new AXDataObjectDataSource(this, "dsBezPriznakuNeodpracovaneHodiny");
            datasourceBezPriznakuPrekazkyVPraci = new AXDataObjectDataSource(this, "dsBezPriznakuPrekazkyVPraci");
            datasourceBezPriznakuPrijem = new AXDataObjectDataSource(this, "dsBezPriznakuPrijem");
            datasourceBezPriznakuPrijemDan = new AXDataObjectDataSource(this, "dsBezPriznakuPrijemDan");
            datasourceBezPriznakuMzda = new AXDataObjectDataSource(this, "dsBezPriznakuMzda");
            datasourceBezPriznakuMzdaRozpad = new AXDataObjectDataSource(this, "dsBezPriznakuMzdaRozpad");
            datasourceBezPriznakuPriplatky = new AXDataObjectDataSource(this, "dsBezPriznakuPriplatky");
            datasourceBezPriznakuNahrady = new AXDataObjectDataSource(this, "dsBezPriznakuNahrady");
            // This is the last source created. Any new source added to this list belongs above the
            // call below, so that it exists by the time NastavAktualniFormularOsoby runs.
            datasourceBezPriznakuVydelek = new AXDataObjectDataSource(this, "dsBezPriznakuVydelek");


            // Runs only after all the sources above are assigned, so any of these fields this
            // method reads is already set. The literal 0 is passed each time initialization runs.
            NastavAktualniFormularOsoby(0);
        }
    }
}
