/*
 * Records one order tied to an Eshop: the EshopExterniUzivatel who placed it, its number and date,
 * the raw Data text, the ObjednavkaDosla document it is linked to, and a Kosik flag. No property
 * here has a backing field. All of them read and write through the generic GetMemberValue and
 * SetMemberValue overloads. Eshop joins the XPO association named Eshop-Objednavky.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Eshop objednávka")]
    public class EshopObjednavka : DatovyObjekt
    {
        public EshopObjednavka(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        [AXBindable("Eshop"), Association("Eshop-Objednavky")]
        public Eshop Eshop
        {
            get => GetMemberValue<Eshop>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// Unlike Eshop, this reference carries no Association attribute.
        /// </summary>
        [AXBindable("Uzivatel")]
        public EshopExterniUzivatel Uzivatel
        {
            get => GetMemberValue<EshopExterniUzivatel>();
            set => SetMemberValue(value);
        }

        [AXBindable("Cislo")]
        public string Cislo
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get => GetMemberValue<DateTime>();
            set => SetMemberValue(value);
        }

        [AXBindable("Data")]
        public string Data
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }




        [AXBindable("Doklad")]
        public ObjednavkaDosla Doklad
        {
            get => GetMemberValue<ObjednavkaDosla>();
            set => SetMemberValue(value);
        }


        [AXBindable("Kosik")]
        public bool Kosik
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }
    }
}
