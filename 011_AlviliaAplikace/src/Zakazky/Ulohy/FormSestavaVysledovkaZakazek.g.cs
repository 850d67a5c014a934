using System;
using System.Linq;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public partial class FormSestavaVysledovkaZakazek : FormSestavaTyp2<UcetniZapis>
    {
        public override object DejObjektPopisu()
        {
            string ucetniObdobi = "";
            String ucetniObdobiVCelemRoce = "";
            string bezNazvu1 = "";
            String zpracovano = "";
            string doDatumu = "";
            if (lookUpUcetniMesic.Data is UcetniMesic mesic)
            {
                if (lookUpUcetniRok.Data is UcetniRok rok)
                {
                    string nazevUcetnihoRoku = rok?.Rok ?? UcetniRok.AktualniRok?.Rok ?? "";
                    int cisloMesice = mesic?.Cislo ?? DateTime.Now.Month;
                    DateTime konecRoku = rok.DatumDo;
                    ucetniObdobi = $" 1-{cisloMesice}/{nazevUcetnihoRoku}";
                    ucetniObdobiVCelemRoce = $"Celkem 1-{cisloMesice}/{nazevUcetnihoRoku}";
                    bezNazvu1 = $"Měsíc {cisloMesice}/{nazevUcetnihoRoku}";
                    zpracovano = $"{cisloMesice}/{nazevUcetnihoRoku}";
                    doDatumu = $"Do {konecRoku:d}";
                }
            }
            return new { Criteria = DejPopisCriteria(), ViewDate = DateTime.Today, UcetniObdobi = ucetniObdobi, Zpracovano = zpracovano, BezNazvu1 = bezNazvu1, UcetniObdobiVCelemRoce = ucetniObdobiVCelemRoce, DoDatumu = doDatumu };
        }

        public void NastavZakazku(int? oid)
        {
            if (oid > 0)
            {
                podminkaNaZakazku.Vybrana = true;
                podminkaNaZakazku[0] = DataSpace.Session.GetObjectByKey<Zakazka>(oid);
                Boolean administrator = Role.RolePrihlasenehouzivatele.JeAdministrator;
            }
        }

        public IQueryable<UcetniZapis> DejQueryVysledovka()
        {
            CriteriaToExpressionConverter converter = new CriteriaToExpressionConverter();
            var q = DataSpace.Query<UcetniZapis>();
            var v = q.AppendWhere(converter, DejCriteria()) as IQueryable<UcetniZapis>;
            return v;
        }

    }
}
