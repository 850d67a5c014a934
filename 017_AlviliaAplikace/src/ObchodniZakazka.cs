/*
 * Extends Zakazka with a link to a billing-plan template and attaches two proxy classes to it. The
 * rights class adds nothing to PravaKZakazkam. The validation class adds the template to the
 * properties it checks and keeps the template's ObchodniZakazka back-reference in step whenever
 * the link on the order changes.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Shared;
using Torravio.WMS;

namespace Alvilia.Aplikace
{
    [DataInfo("Obchodní zakázka")]
    public class ObchodniZakazka : Zakazka
    {

        public ObchodniZakazka(Session session) : base(session)
        {
        }


        [AXBindable("Šablona plán fakturace")]
        public SablonaPlanFakturace SablonaPlanFakturace
        {
            get { return GetMemberValue<SablonaPlanFakturace>(); }
            set { SetMemberValue(value); }
        }
    }


    [AXProxy(typeof(ObchodniZakazka))]
    public class PravaKObchZakazkam : PravaKZakazkam
    {
        public PravaKObchZakazkam(AXSpace dataSpace) : base(dataSpace)
        {
        }
    }


    [AXProxy(typeof(ObchodniZakazka))]
    public class ObchodniZakazkaValidace : ZakazkaValidaceBase<ObchodniZakazka>
    {
        public ObchodniZakazkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }


        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // The template is appended to whatever collection the base class returns, so every
                // base property is still validated.
                var rv = base.PropertiesToValidate;
                rv.Add(nameof(ObchodniZakazka.SablonaPlanFakturace));
                return rv;
            }
        }


        public override void OnChanged(ObchodniZakazka data, IAXObjectChangedEventArgs e)
        {
            // The base handling runs first, and the back-reference work below happens only when
            // the template property itself changed.
            base.OnChanged(data, e);

            if (!e.IsPropertyChanged(nameof(ObchodniZakazka.SablonaPlanFakturace)))
                return;

            // The previous template is released only if it still points to this order, so a
            // template already taken over by another order keeps that link.
            var staraSablona = e.OldValue as SablonaPlanFakturace;
            if (staraSablona != null && staraSablona.ObchodniZakazka == data)
                staraSablona.ObchodniZakazka = null;

            var novaSablona = data.SablonaPlanFakturace;
            if (novaSablona == null)
                return;

            // The back-reference is set whenever the template does not already point to this order.
            var sablonaPuvodniObjektu = novaSablona.ObchodniZakazka;
            if (sablonaPuvodniObjektu != data)
                novaSablona.ObchodniZakazka = data;  // dáme šabloně odkaz na objekt
        }
    }
}
