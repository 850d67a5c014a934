/*
 * Two persisted row types, one for each report section, each tied to a KontrolniHlaseniDPH through
 * its own named association. Every property follows one pattern: a private backing field, read and
 * written only through the base class's GetMemberValue and SetMemberValue, with an AXBindable
 * caption. Both types hold a row number, a Doklad, an EvidencniCisloDD string, a partner
 * identifier and three Zaklad/Dan amount pairs. KHDPHB1 adds PredmetPlneni and a DUZP date, while
 * KHDPHB2 has a DPPD date and four flags. The identifier is named Dic in KHDPHB1 but VatID in
 * KHDPHB2, although both carry the caption DIČ.
 */
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
   // Data:	HDPH sekce B1 řádek
   [DataInfo("Sekce B1")]
   public class KHDPHB1 : DatovyObjekt
   {
      /// <summary>
      /// XPO persistent objects need this Session constructor so they can be created and loaded
      /// inside a session.
      /// </summary>
      public KHDPHB1(Session session) : base(session)
      {
      }

      /// <summary>
      /// Returns false for every row of this type, which switches off whatever GUID handling
      /// DatovyObjekt ties to this flag.
      /// </summary>
      public override bool GenerujeGUID { get { return false; } }

      private KontrolniHlaseniDPH _Hlaseni;
      /// <summary>
      /// XPO pairs association ends by name, so "KHDPH-B1" must match the name on the report's
      /// collection side. B2 rows use a different name and therefore land in a separate collection.
      /// </summary>
      [Association("KHDPH-B1"), AXBindable("Hlaseni")]
      public KontrolniHlaseniDPH Hlaseni
      {
         get { return GetMemberValue(ref _Hlaseni); }
         set { SetMemberValue(value, ref _Hlaseni); }
      }

      private int _CisloRadku;
      [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
      public int CisloRadku
      {
         get { return GetMemberValue(ref _CisloRadku); }
         set { SetMemberValue(value, ref _CisloRadku); }
      }

      /// <summary>
      /// EvidencniCisloDD is stored as its own string, apart from this reference, so it is not read
      /// through Doklad.
      /// </summary>
      private Doklad _Doklad;
      [AXBindable("Doklad")]
      public Doklad Doklad
      {
         get { return GetMemberValue(ref _Doklad); }
         set { SetMemberValue(value, ref _Doklad); }
      }

      private string _EvidencniCisloDD;
      [AXBindable("Ev.číslo dokladu")]
      public string EvidencniCisloDD
      {
         get { return GetMemberValue(ref _EvidencniCisloDD); }
         set { SetMemberValue(value, ref _EvidencniCisloDD); }
      }

      private PredmetPlneniDPH _PredmetPlneni;
      [AXBindable("Předmět plnění")]
      public PredmetPlneniDPH PredmetPlneni
      {
         get { return GetMemberValue(ref _PredmetPlneni); }
         set { SetMemberValue(value, ref _PredmetPlneni); }
      }

      /// <summary>
      /// DateTime is non-nullable, so an unset value is DateTime.MinValue rather than null.
      /// </summary>
      private DateTime _DUZP;
      [AXBindable("DUZP")]
      public DateTime DUZP
      {
         get { return GetMemberValue(ref _DUZP); }
         set { SetMemberValue(value, ref _DUZP); }
      }

      /// <summary>
      /// Named Dic here, while the matching field in KHDPHB2 is VatID, so code that reads both
      /// sections must switch property names.
      /// </summary>
      private string _Dic;
      [AXBindable("DIČ")]
      public string Dic
      {
         get { return GetMemberValue(ref _Dic); }
         set { SetMemberValue(value, ref _Dic); }
      }

      /// <summary>
      /// Amounts come in three numbered Zaklad/Dan pairs of the same shape in both classes; as
      /// decimals they default to 0 when a pair is unused.
      /// </summary>
      private decimal _Zaklad1;
      [AXBindable("Zaklad1")]
      public decimal Zaklad1
      {
         get { return GetMemberValue(ref _Zaklad1); }
         set { SetMemberValue(value, ref _Zaklad1); }
      }

      private decimal _Dan1;
      [AXBindable("Dan1")]
      public decimal Dan1
      {
         get { return GetMemberValue(ref _Dan1); }
         set { SetMemberValue(value, ref _Dan1); }
      }

      private decimal _Zaklad2;
      [AXBindable("Zaklad2")]
      public decimal Zaklad2
      {
         get { return GetMemberValue(ref _Zaklad2); }
         set { SetMemberValue(value, ref _Zaklad2); }
      }

      private decimal _Dan2;
      [AXBindable("Dan2")]
      public decimal Dan2
      {
         get { return GetMemberValue(ref _Dan2); }
         set { SetMemberValue(value, ref _Dan2); }
      }

      private decimal _Zaklad3;
      [AXBindable("Zaklad3")]
      public decimal Zaklad3
      {
         get { return GetMemberValue(ref _Zaklad3); }
         set { SetMemberValue(value, ref _Zaklad3); }
      }

      private decimal _Dan3;
      [AXBindable("Dan3")]
      public decimal Dan3
      {
         get { return GetMemberValue(ref _Dan3); }
         set { SetMemberValue(value, ref _Dan3); }
      }
   }

   // Data:	HDPH sekce B2 řádek
   [DataInfo("Sekce B2")]
   public class KHDPHB2 : DatovyObjekt
   {
      /// <summary>
      /// Uses the same Session constructor and the same fixed GenerujeGUID value as KHDPHB1.
      /// </summary>
      public KHDPHB2(Session session) : base(session)
      {
      }

      public override bool GenerujeGUID { get { return false; } }

      private KontrolniHlaseniDPH _Hlaseni;
      /// <summary>
      /// Uses a separate association name, so B2 rows belong to a different collection on the
      /// report than B1 rows, even though both point to the same KontrolniHlaseniDPH type.
      /// </summary>
      [Association("KHDPH-B2"), AXBindable("Hlaseni")]
      public KontrolniHlaseniDPH Hlaseni
      {
         get { return GetMemberValue(ref _Hlaseni); }
         set { SetMemberValue(value, ref _Hlaseni); }
      }

      /// <summary>
      /// Here CisloRadku is declared after Doklad, unlike in KHDPHB1, so match members of the two
      /// classes by name, not by position.
      /// </summary>
      private Doklad _Doklad;
      [AXBindable("Doklad")]
      public Doklad Doklad
      {
         get { return GetMemberValue(ref _Doklad); }
         set { SetMemberValue(value, ref _Doklad); }
      }

      private string _EvidencniCisloDD;
      [AXBindable("Ev.číslo dokladu")]
      public string EvidencniCisloDD
      {
         get { return GetMemberValue(ref _EvidencniCisloDD); }
         set { SetMemberValue(value, ref _EvidencniCisloDD); }
      }

      private int _CisloRadku;
      [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
      public int CisloRadku
      {
         get { return GetMemberValue(ref _CisloRadku); }
         set { SetMemberValue(value, ref _CisloRadku); }
      }

      /// <summary>
      /// Takes the place of DUZP in this section and is also non-nullable, so an unset value is
      /// DateTime.MinValue.
      /// </summary>
      private DateTime _DPPD;
      [AXBindable("DPPD")]
      public DateTime DPPD
      {
         get { return GetMemberValue(ref _DPPD); }
         set { SetMemberValue(value, ref _DPPD); }
      }

      /// <summary>
      /// Carries the caption DIČ like KHDPHB1.Dic but is named VatID.
      /// </summary>
      private string _VatID;
      [AXBindable("DIČ")]
      public string VatID
      {
         get { return GetMemberValue(ref _VatID); }
         set { SetMemberValue(value, ref _VatID); }
      }

      /// <summary>
      /// These are the same three Zaklad/Dan pairs as in KHDPHB1, all decimal and defaulting to 0.
      /// </summary>
      private decimal _Zaklad1;
      [AXBindable("Zaklad1")]
      public decimal Zaklad1
      {
         get { return GetMemberValue(ref _Zaklad1); }
         set { SetMemberValue(value, ref _Zaklad1); }
      }

      private decimal _Dan1;
      [AXBindable("Dan1")]
      public decimal Dan1
      {
         get { return GetMemberValue(ref _Dan1); }
         set { SetMemberValue(value, ref _Dan1); }
      }

      private decimal _Zaklad2;
      [AXBindable("Zaklad2")]
      public decimal Zaklad2
      {
         get { return GetMemberValue(ref _Zaklad2); }
         set { SetMemberValue(value, ref _Zaklad2); }
      }

      private decimal _Dan2;
      [AXBindable("Dan2")]
      public decimal Dan2
      {
         get { return GetMemberValue(ref _Dan2); }
         set { SetMemberValue(value, ref _Dan2); }
      }

      private decimal _Zaklad3;
      [AXBindable("Zaklad3")]
      public decimal Zaklad3
      {
         get { return GetMemberValue(ref _Zaklad3); }
         set { SetMemberValue(value, ref _Zaklad3); }
      }

      private decimal _Dan3;
      [AXBindable("Dan3")]
      public decimal Dan3
      {
         get { return GetMemberValue(ref _Dan3); }
         set { SetMemberValue(value, ref _Dan3); }
      }

      /// <summary>
      /// OpravaPar44 and OpravaPar46 are independent bools; nothing in this class stops both from
      /// being true at once.
      /// </summary>
      private bool _OpravaPar44;
      [AXBindable("Je oprava podle §44?")]
      public bool OpravaPar44
      {
         get { return GetMemberValue(ref _OpravaPar44); }
         set { SetMemberValue(value, ref _OpravaPar44); }
      }

      private bool _OpravaPar46;
      [AXBindable("Je oprava podle §46?")]
      public bool OpravaPar46
      {
         get { return GetMemberValue(ref _OpravaPar46); }
         set { SetMemberValue(value, ref _OpravaPar46); }
      }

      /// <summary>
      /// PouzitPomer defaults to false, like the other flags in this class.
      /// </summary>
      private bool _PouzitPomer;
      [AXBindable("Je použit poměr?")]
      public bool PouzitPomer
      {
         get { return GetMemberValue(ref _PouzitPomer); }
         set { SetMemberValue(value, ref _PouzitPomer); }
      }

      /// <summary>
      /// Rows flagged by JeB3 are still stored as KHDPHB2 under the KHDPH-B2 association, because
      /// this flag is the only B3 marker here.
      /// </summary>
      private bool _JeB3;
      [AXBindable("Je B3?")]
      public bool JeB3
      {
         get { return GetMemberValue(ref _JeB3); }
         set { SetMemberValue(value, ref _JeB3); }
      }
   }
}
