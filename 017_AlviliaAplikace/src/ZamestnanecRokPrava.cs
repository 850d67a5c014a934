/*
 * Decides per-property read and write rights on ZamestnanecRok records, on top of the base
 * data-rights class. It narrows rights only when the logged-in user's role has PravoMzdy set. In
 * that case some payroll and tax fields become read-only, either always or depending on the
 * record's own flags. Every other case falls back to the base rights.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(new Type[] { typeof(ZamestnanecRok) })]
    public class ZamestnanecRokPrava : PravaKDatum
    {
        public ZamestnanecRokPrava(AXSpace dataSpace)
            : base(dataSpace)
        {
        }


        #region Override Methods

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {


            // Without the PravoMzdy flag, none of the rules below apply and every property gets
            // the base rights.
            if (true == Role.RolePrihlasenehouzivatele.PravoMzdy)
            {
                // Properties named here are read-only for any ZamestnanecRok, whatever its state.
                string[] povolDosl = new string[]
                {
                    "RZD_prijmy",
                    "RZD_prijmyjiniplatci",
                    "RZD_prijmycelkem",
                    "SND_skolka",
                    "NCZD_vzdelani",
                    "NCZD_odbory",
                };

                // These deduction and credit fields are locked only while no annual settlement is
                // requested (PozadujeRocniZuctovani false) or once the settlement is closed
                // (RZD_uzavreno true).
                string[] zakazatprojiz = new string[]
                {
                    "NCZD_dary",
                    "NCZD_uroky",
                    "NCZD_penzijni",
                    "NCZD_zivotni",
                    "SND_exekuce",
                    "SND_manzelka",
                    "NCZD_dlouhodobe_pojisteni",
                    "NCZD_dlouhodoby_produkt",
                    "NCZD_doplnkove_penzijni",
                    "NCZD_penzijni_pojisteni"
                };

                if (data is ZamestnanecRok zr)
                {
                    // The three entitlement-hour fields return ReadWrite directly when
                    // DovolenaNarokRucniZadani is set. This bypasses the base rights for them;
                    // otherwise they are read-only.
                    if(new[] { "DovolenaNarokHodinZaklad", "DovolenaNarokHodinNavyseni", "DovolenaNarokHodinSnizeni" }.Contains(propertyName))
                    {
                        if (zr.DovolenaNarokRucniZadani) return RightEnum.ReadWrite;

                        return RightEnum.ReadOnly;
                    }


                    if (povolDosl.Contains(propertyName)) return RightEnum.ReadOnly;

                    // The request flag is locked while the tax declaration is unsigned and no
                    // settlement is requested yet. Once the flag is true it stays editable, so it
                    // can still be switched off.
                    if (false == zr.PodepsalProhlaseniKDani && false == zr.PozadujeRocniZuctovani && "PozadujeRocniZuctovani" == propertyName) return RightEnum.ReadOnly;

                    if (false == zr.PozadujeRocniZuctovani || true == zr.RZD_uzavreno) 
                    { 
                        if(zakazatprojiz.Contains(propertyName)) return RightEnum.ReadOnly;
                    }
                }
            }
            
            // Properties not decided above, and data that is not a ZamestnanecRok, get the base
            // rights.
            return base.GetDataRightEnum(propertyName, data);
        }

        public override CriteriaOperator GetTypeCriteria()
        {
            // No type-level filter is added; the base criteria are returned unchanged.
            return base.GetTypeCriteria();
        }

        #endregion
    }


}
