/*
 * A persisted data object on the DatovyObjekt base that records a user, a date, a quantity, a
 * product, a series and a packaging. It has no logic of its own. Each property reads and writes
 * its backing field through GetMemberValue and SetMemberValue under a string name equal to the
 * property name, and the AXBindable attribute uses that same name.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using System.ComponentModel.DataAnnotations;

namespace Alvilia.Aplikace;

[DataInfo("Potvrzení pohybu produktu")]
public class PotvrzeniPohybuProduktu : DatovyObjekt
{
    #region PROPERTIES

        private Uzivatel _Uzivatel;
        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            // The string must stay equal to the property name when the property is renamed,
            // because the base class tracks the member by this string.
            get { return GetMemberValue("Uzivatel", ref _Uzivatel); }
            set { SetMemberValue("Uzivatel", value, ref _Uzivatel); }
        }

        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue("Datum", ref _Datum); }
            set { SetMemberValue("Datum", value, ref _Datum); }
        }

        private Double _Mnozstvi;
        [AXBindable("Mnozstvi")]
        public Double Mnozstvi
        {
            get { return GetMemberValue("Mnozstvi", ref _Mnozstvi); }
            set { SetMemberValue("Mnozstvi", value, ref _Mnozstvi); }
        }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue("Produkt", ref _Produkt); }
            set { SetMemberValue("Produkt", value, ref _Produkt); }
        }

        private Serie _Serie;
        [AXBindable("Serie")]
        public Serie Serie
        {
            get { return GetMemberValue("Serie", ref _Serie); }
            set { SetMemberValue("Serie", value, ref _Serie); }
        }

    private BaleniProduktu _Baleni;
    [AXBindable("Baleni")]
    public BaleniProduktu Baleni
    {
        get { return GetMemberValue("Baleni", ref _Baleni); }
        set { SetMemberValue("Baleni", value, ref _Baleni); }
    }
    #endregion

    #region CTORS

    /// <summary>
    /// Needs the XPO Session, which is passed unchanged to the base class.
    /// </summary>
    public PotvrzeniPohybuProduktu(Session session)
            : base(session)
        {
        }

    #endregion
}
