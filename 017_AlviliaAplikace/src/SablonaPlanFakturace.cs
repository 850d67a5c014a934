using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{


    /// <summary>
    /// Invoicing plan template whose product lines decide, per period, what is billed; tied to one
    /// sales order or left general when ObchodniZakazka is null.
    /// </summary>
    [DataInfo("Šablona plán fakturace")]
    public class SablonaPlanFakturace : DatovyObjekt
    {
        public SablonaPlanFakturace(Session session) : base(session)
        {
        }

        [AXBindable("Kód šablony")]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod)); }
            set { SetMemberValue(value, nameof(Kod)); }
        }

        [AXBindable("Název šablony")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev)); }
            set { SetMemberValue(value, nameof(Nazev)); }
        }

        /// <summary>
        /// Obchodní zakázka, ke které šablona patří. Pokud je null, šablona je obecná (pro nezakázkové fakturace).
        /// </summary>
        [AXBindable("Obchodní zakázka")]
        public ObchodniZakazka ObchodniZakazka
        {
            get { return GetMemberValue<ObchodniZakazka>(nameof(ObchodniZakazka)); }
            set { SetMemberValue(value, nameof(ObchodniZakazka)); }
        }

        /// <summary>
        /// Lines are owned by the template through the shared "PlanFakturace-Řádky" association;
        /// the name must match the one on SablonaPlanFakturaceRadek.PlanFakturace.
        /// </summary>
        [Association("PlanFakturace-Řádky"), PevnaVazba]
        [AXBindable("Řádky plánu fakturace")]
        public XPCollection<SablonaPlanFakturaceRadek> Radek
        {
            get { return GetCollection<SablonaPlanFakturaceRadek>(nameof(Radek)); }
        }

        [NonPersistent]
        public bool JeObecna
        {
            get { return ObchodniZakazka == null; }
        }

        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }

        /// <summary>
        /// Vrací true, pokud šablona obsahuje alespoň jeden aktivní řádek v daném časovém období.
        /// </summary>
        public bool MaAktivniRadek(DateTime obdobiOd, DateTime obdobiDo)
        {
            // False for a template with no lines, so an empty template never counts as active.
            return Radek.Any(r => r.JeVDanemObdobi(obdobiOd, obdobiDo));
        }

        /// <summary>
        /// Vrací měnu z prvního aktivního řádku šablony v daném období. Pokud nebyla nalezena, vrací null.
        /// </summary> 
        public Mena DejMenuProObdobi(DateTime obdobiOd, DateTime obdobiDo)
        {
            // Takes the first matching line in collection order, so with lines in several
            // currencies the result depends on that order; lines without a currency are skipped
            // rather than returning null early.
            return Radek
                .Where(r => r.Mena != null && r.JeVDanemObdobi(obdobiOd, obdobiDo))
                .Select(r => r.Mena)
                .FirstOrDefault();
        }

    }

}
