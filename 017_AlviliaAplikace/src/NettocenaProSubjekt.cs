using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový objekt uchovájící konkrétní nettocenu pro názvoný <see cref="Subjekt"/>.
    /// </summary>
    [DataInfo("Netto cena")]
    [Obrazek("money")]
    public class NettocenaProSubjekt : DatovyObjekt
    {
        public NettocenaProSubjekt(Session session)
            : base(session)
        { }

        /// <inheritdoc />
        public override bool GenerujeGUID => false;

        /// <summary>
        /// <see cref="Subjekt"/> na kterého se vztahuje nettocena<see cref="Cena"/>.
        /// </summary>
        [Association("Subjekt-Nettoceny")]
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); }
            set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
        }

        /// <summary>
        /// <see cref="Produkt"/> na kterou se váže nettocena<see cref="Cena"/>.
        /// </summary>
        [Indexed(nameof(Subjekt), Unique = true)]
        [AXBindable("Produkt")]
        [Association("Produkt-Nettoceny")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue(nameof(Produkt), value, ref _Produkt); }
        }

        /// <summary>
        /// Konkrétní nettocena pro matbznou kombinaci <see cref="Subjekt"/> a <see cref="Produkt"/>.
        /// </summary>
        [AXBindable("Cena")]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>(nameof(Cena), ref _Cena); }
            set { SetMemberValue(nameof(Cena), value, ref _Cena); }
        }
        decimal _Cena;

        Produkt _Produkt;
        Subjekt _Subjekt;

        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            return $"{Produkt} {Cena}";
        }
    }
}
