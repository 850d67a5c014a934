using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.WMS;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// A link from a parent order to a sub-order, with its depth and its position.
    /// </summary>
    [DataInfo("Podzakázka zakázky")]
    public class PodzakazkaZakazky : DatovyObjekt
    {
        public PodzakazkaZakazky(Session session) : base(session) { }


        Zakazka _NadZakazka;
        [AXBindable("Nadzakázka")]
        [Association("Zakazka-Podzakazka")]
        public Zakazka NadZakazka
        {
            get { return GetMemberValue<Zakazka>(nameof(NadZakazka), ref _NadZakazka); }
            set { SetMemberValue(nameof(NadZakazka), value, ref _NadZakazka); }
        }


        Zakazka _Podzakazka;
        [AXBindable("Podzakázka")]
        public Zakazka Podzakazka
        {
            get { return GetMemberValue<Zakazka>(nameof(Podzakazka), ref _Podzakazka); }
            set { SetMemberValue(nameof(Podzakazka), value, ref _Podzakazka); }
        }


        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            // #49663 - pokud se propojuje z IS na WMS na úrovni pod-zakázek,
            //          je hierarchie WMS dat projektů hluboká 2 úrovně - Projekt / Pod-zakazka (Vnoreni==1),
            //          pak WMS potřebuje tu nadřazenou zakázku nastavit do vlastnosti ZakazkaTuto (Parent), 
            //          protože v dokladech na IS žádný projekt není (nesouvisí s projektovým účetnictvím),
            //          aby se do WMS vlastnosti NadSkladovaZasilka (#49478) propisovala reference na nadřazený projekt
            if (base.IsLoaded && this.Vnoreni == 1 && Podzakazka != null && NadZakazka != null)
            {
                // The parent is set before the base OnChanged runs, so handlers see Parent already
                // set.
                Podzakazka.Parent = NadZakazka;
            }

            base.OnChanged(propertyName, oldValue, newValue);
        }


        /// <summary>
        /// Depth of the sub-order in the hierarchy. Only the value 1 makes OnChanged copy the
        /// parent.
        /// </summary>
        int _Vnoreni;
        [AXBindable("Vnoreni")]
        public int Vnoreni
        {
            get { return GetMemberValue<int>(nameof(Vnoreni), ref _Vnoreni); }
            set { SetMemberValue(nameof(Vnoreni), value, ref _Vnoreni); }
        }


        int _Poradi;
        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }
    }
}
