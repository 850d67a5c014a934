/*
 * Sets access rights for UcetniZapis lines. Users without PravoUctovat get Unreadable for every
 * line and property, and a line without a Doklad is read-only. Otherwise the base rights are
 * adjusted by row type: row 0 locks amounts, and, once its Zapis has detail rows, also the account
 * and side. Rows above 0 lock currency, date and the opposite-side account. A final mask reduces a
 * row 0 that has detail rows to the Readable, Create and Delete bits only.
 */
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(UcetniZapis))]
    public class UcetniZapisRights : PravaKDatum
    {
        public UcetniZapisRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override RightEnum DefaultRight
        {
            get
            {
                if (!Role.RolePrihlasenehouzivatele.PravoUctovat)
                    return RightEnum.Unreadable;
                else
                    return RightEnum.All;
            }
        }
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // The base result is computed first and then overridden. Later assignments to res win
            // over earlier ones.
            RightEnum res = base.GetDataRightEnum(propertyName, data);

            if (!Role.RolePrihlasenehouzivatele.PravoUctovat)
                return DefaultRight;

            if (data is UcetniZapis)
            {
                UcetniZapis uz = (UcetniZapis)data;
                if (uz.Doklad == null)
                    return RightEnum.Readable;

                // Row 0 of a Zapis. Its amount and VAT fields are read-only.
                if (uz.Radek == 0)
                {
                    if (propertyName == nameof(uz.Castka) || propertyName == nameof(uz.CastkaKC) || propertyName == nameof(uz.ZakladDane) || propertyName == nameof(uz.SkupinaDPH))
                        res = RightEnum.Readable;
                    // The account and side on row 0 lock once the Zapis has detail rows. Strana
                    // also locks as soon as any Ucet is set.
                    if (propertyName == nameof(uz.UcetMD) && uz.UcetDal != null)
                    {
                        if (uz.Doklad.UcetniZapisy.Any(x => x.Zapis == uz.Zapis && x.Radek > 0))
                        {
                            res = RightEnum.Readable;
                        }
                    }
                    if (propertyName == nameof(uz.UcetDal) && uz.UcetMD != null)
                    {
                        if (uz.Doklad.UcetniZapisy.Any(x => x.Zapis == uz.Zapis && x.Radek > 0))
                        {
                            res = RightEnum.Readable;
                        }
                    }
                    if (propertyName == nameof(uz.Strana))
                    {
                        if (uz.Ucet != null || uz.Doklad.UcetniZapisy.Any(x => x.Zapis == uz.Zapis && x.Radek > 0))
                        {
                            res = RightEnum.Readable;
                        }
                    }
                    // Inside this branch Radek is 0, so PlusMinus gets full rights except create
                    // and delete.
                    if (propertyName == nameof(uz.PlusMinus) && (uz.Radek == 0 || uz.Ucet != null))
                    {
                        res = RightEnum.All & ~RightEnum.CreateDataObject & ~RightEnum.DeleteDataObject;
                    }
                }
                else
                {
                    // A detail row whose Strana is neither MD nor Dal gets everything except
                    // create and delete, regardless of base rights.
                    if (uz.Strana != StranaObratuUctuEnum.MD && uz.Strana != StranaObratuUctuEnum.Dal)
                    {
                        res = RightEnum.All & ~RightEnum.CreateDataObject & ~RightEnum.DeleteDataObject;
                    }
                    else if (uz.KurzovyRozdilK != null)
                    {
                        // A detail row with KurzovyRozdilK set allows editing only of its own-side
                        // account and the Stredisko, Cinnost, Zakazka and Poznamka dimensions.
                        // Every other property is read-only.
                        if (propertyName == nameof(uz.UcetDal) && uz.Strana == StranaObratuUctuEnum.Dal)
                            res = RightEnum.All;
                        else if (propertyName == nameof(uz.UcetMD) && uz.Strana == StranaObratuUctuEnum.MD)
                            res = RightEnum.All;
                        else if (propertyName == nameof(uz.Stredisko)
                            || propertyName == nameof(uz.Cinnost)
                            || propertyName == nameof(uz.Zakazka)
                            || propertyName == nameof(uz.Poznamka)
                            )
                            res = RightEnum.All;
                        else
                            res = RightEnum.Readable;
                    }
                    else
                    {
                        // On an ordinary detail row, currency, rate, date, side, month and the
                        // opposite-side account are read-only. All other properties keep their
                        // base rights.
                        if (propertyName == nameof(uz.Mena) || propertyName == nameof(uz.KurzMeny) || propertyName == nameof(uz.Datum) || propertyName == nameof(uz.Strana) || propertyName == nameof(uz.UcetniMesic))
                            res = RightEnum.Readable;
                        if (propertyName == nameof(uz.UcetDal) && uz.Strana == StranaObratuUctuEnum.MD)
                            res = RightEnum.Readable;
                        if (propertyName == nameof(uz.UcetMD) && uz.Strana == StranaObratuUctuEnum.Dal)
                            res = RightEnum.Readable;

                        // The VAT base and group are read-only only on an ObecnyUcetniDoklad with
                        // DPHpocitat off. Other document types keep res.
                        if (propertyName == nameof(uz.ZakladDane) || propertyName == nameof(uz.SkupinaDPH))
                        {
                            ObecnyUcetniDoklad oud = uz.Doklad as ObecnyUcetniDoklad;
                            if (oud!=null && !oud.DPHpocitat)
                                res = RightEnum.Readable;
                        }
                    }
                }

                // This runs last and overrides the earlier grants. For example, All on row 0 of a
                // Zapis with detail rows becomes Readable|Create|Delete, which also removes the
                // PlusMinus grant above.
                if (uz.Radek == 0)
                {
                    if (uz.Doklad.UcetniZapisy.Any(x => x.Zapis == uz.Zapis && x.Radek > 0))
                    {
                        res = res & (RightEnum.Readable | RightEnum.CreateDataObject | RightEnum.DeleteDataObject);
                    }
                }
            }
            // Data of any other type gets the base result unchanged.
            return res;
        }
    }
}
