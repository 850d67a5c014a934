using System.Xml.Serialization;

namespace ISDOCNet
{
   /// <summary>
   /// Typ číselné řady (šarže (B) x sériová čísla (S)).
   /// </summary>
   public enum BatchOrSerialNumberType
   {
      B,
      S
   }

   /// <summary>
   /// Typ dokladu.
   /// </summary>
   public enum DocumentType
   {
      /// <summary>
      /// The XML value is the digit from XmlEnum, which differs from the numeric value by one, e.g.
      /// Item1 = 0 serializes as "1".
      /// </summary>
      [XmlEnum("1")]
      Item1 = 0,

      [XmlEnum("2")]
      Item2 = 1,

      [XmlEnum("3")]
      Item3 = 2,

      [XmlEnum("4")]
      Item4 = 3,

      [XmlEnum("5")]
      Item5 = 4,

      [XmlEnum("6")]
      Item6 = 5,

      [XmlEnum("7")]
      Item7 = 6
   }

   /// <summary>
   /// Forma platby.
   /// </summary>
   public enum PaymentMeansCode
   {
      /// <summary>10 — Platba v hotovosti</summary>
      [XmlEnum("10")]
      PlatbaVHotovosti = 0,

      /// <summary>20 — Platba šekem</summary>
      [XmlEnum("20")]
      PlatbaSekem = 1,

      /// <summary>31 — Uskutečnění kreditní transakce</summary>
      [XmlEnum("31")]
      UskutecneniKreditniTransakce = 2,

      /// <summary>42 — Převod na účet v bance</summary>
      [XmlEnum("42")]
      PrevodNaUcet = 3,

      /// <summary>48 — Platba kartou</summary>
      [XmlEnum("48")]
      PlatbaKartou = 4,

      /// <summary>49 — Inkaso</summary>
      [XmlEnum("49")]
      Inkaso = 5,

      /// <summary>50 — Platba dobírkou</summary>
      [XmlEnum("50")]
      PlatbaDobirkou = 6,

      /// <summary>97 — Zaúčtování na účtech mezi partnery</summary>
      [XmlEnum("97")]
      ZauctovaniMeziPartnery = 7,

      /// <summary>
      /// The XML codes are fixed strings; the numeric values are only indexes and do not appear in
      /// the XML.
      /// </summary>
      [XmlEnum("98")]
      Campiri = 8,

      [XmlEnum("99")]
      Bezkempu = 9
   }

   /// <summary>
   /// Metoda výpočtu DPH.
   /// </summary>
   public enum VATCalculationMethod
   {
      /// <summary>
      /// Here the member value and the XML code coincide.
      /// </summary>
      [XmlEnum("0")]
      Item0 = 0,

      [XmlEnum("1")]
      Item1 = 1,

      /// <summary>
      /// Metoda neurčena (export řádků faktury ji neuvádí).
      /// </summary>
      Unknown = 2
   }
}
