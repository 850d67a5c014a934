using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class AfterDataCreatedByLookupArgs : EventArgs
    {
        public object Original { get; set; }
        public object Data { get; set; }
    }

    /// <summary>
    /// Base of actions. SpustAkci runs PredSpustenimAkce, then SpuseniAkce, then PoSpusteniAkce,
    /// and reports errors.
    /// </summary>
    public class Akce : AXInteraction
    {
        /// <summary>
        /// When false, errors are swallowed without a message and SpustAkci returns null.
        /// </summary>
        public bool OznamujChybuAkce { get; set; } = true; 

        public enum DokovaniEnum { Vyplnit = 0, Vpravo = 1, Vlevo = 2, Dole = 3, Nahore = 4, Okno = 5 }
        public string Nazev { get; set; }
        public string Popis { get; set; }
        /// <summary>
        /// Spoustim is true only while SpuseniAkce runs. Spusteno is set once it has finished.
        /// </summary>
        public bool Spoustim = false, Spusteno = false;
        
        public virtual bool VolanyJeHlavni => true;
        public virtual DokovaniEnum Dokovani => DokovaniEnum.Vyplnit;
        public InformaceOInterakci Info => new InformaceOInterakci(this);

        protected virtual void NastavInterakciNaPrvky()
        {
            //Nastavuje interakci tomu, kdo jí vyvolal
            if (this.InteractingObject?.Form != null)
                this.InteractingObject.Form.Interaction = this;
        }



        /// <summary>
        /// Metoda, která provádí samotnou akci spojenou s daným prvkem
        /// </summary>
        /// <param name="zPrvku">prvek, ze kterého volám akci</param>
        /// <param name="sParametry">parametry předané akci. Mohou se později použít v akci</param>
        /// <returns></returns>
        public IAXInteractive SpustAkci(IAXInteractive zPrvku, params object[] sParametry)
        {
            try
            {
                // Nothing runs while forms are prefetching; the result is null.
                if (AXForm.PreFetching) return null;
                this.Creator = zPrvku;
                // False from PredSpustenimAkce skips the action silently and returns null.
                if (PredSpustenimAkce(zPrvku, sParametry))
                {
                    SupervisorCore.StartTime();
                    Spoustim = true;
                    this.InteractingObject = SpuseniAkce(zPrvku, sParametry);
                    // Must follow the assignment above, because it hands the new
                    // InteractingObject's form this interaction.
                    NastavInterakciNaPrvky();
                    Spoustim = false;
                    Spusteno = true;
                    PoSpusteniAkce(zPrvku, sParametry);
                    return this.InteractingObject;
                }
            }
            catch (InvalidOperationException e)
            {
                // InvalidOperationException is shown as a plain warning. Any other exception goes
                // to ShowException. In both cases Spoustim stays true if the failure happened
                // inside SpuseniAkce.
                if (OznamujChybuAkce)
                {
                    // vypsání informace do dialogu pro uživatele
                    SupervisorCore.ShowDialogMessage(e.Message, "Upozornění", SupervisorCore.AXDialogButtons.OK);
                }
            }
            catch (Exception e)
            {
                if (OznamujChybuAkce)
                {
                    // vypsání informace do dialogu pro uživatele a informace do log souborů
                    SupervisorCore.ShowException(e);
                }
            }
            return null;
        }

        /// <summary>
        /// Dělá se po každém vykonání akce, hlavně proto, že pokud to může vyhodit chybu, která se nechytá, akce se nastaví, jako spuštěná, dok ále spíná v setu
        /// Pokud by tedy v she chyba nastala, už se nikdy akce na prvku nenastaví...
        /// </summary>
        /// <param name="sParametry"></param>
        public virtual void PoSpusteniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {

        }

        /// <summary>
        /// Metoda, která se volá před spuštěním akce
        /// </summary>
        /// <returns>vrací, zda se může akce provést</returns>
        protected virtual bool PredSpustenimAkce(IAXInteractive zPrvku, object[] sParametry)
        {
            return true;
        }

        /// <summary>
        /// Vlastní akce. Nastaví se impliciní chování, tzn. kontejner se vytvoří a předvolaná interakce se jako NextInteraction vloží do containeru, který se vloží na plochu akce
        /// v případě, že nechceš aby akce něco vytvořila (jenom upravila data), předefinuj tuto metodu a nevol ji v metodě v Ancestorovi
        /// a PredvolanaInterakce nastav jako this
        /// <param name="vPrvku">prvky, ze kterého je metoda volána</param>
        /// <param name="sParametry">parametry předané akci. Mohou se později použít v akci</param>
        /// <returns>vrací hodnotu, pokud potřebuje v interakci pracovat s dalším prvkem, pokud ne tak vrací null</returns>
        protected virtual IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            return null;
        }

        protected IAXDataDescription DejDataVolajicihoPrvku()
        {
            // Null when there is no information about the calling element.
            return this.Info.InformaceOVolajicimPrvku?.DejDataPrvku();
        }

        protected IEnumerable<IAXDataDescription> DejVybranaDataVolajicihoPrvku()
        {
            return this.Info.InformaceOVolajicimPrvku.DejVybranaUrceniDataPrvku();
        }

        /// <summary>
        /// Vrátí klíče vybraných dat volajícího prvku
        /// Vrací klíče vybraných dat volajícího prvku (jako object, nutno přetypovat)
        /// </summary>
        /// <param name="volajicihoPrvek"></param>
        protected IEnumerable<object> DejKliceVybranychDatVolajicihoPrvku()
        {
            // Keys are returned as object and must be cast by the caller.
            return DejVybranaDataVolajicihoPrvku().Select(x => x.Key);
        }

        /// <summary>
        /// Vrátí OIDy vybraných dat volajícího prvku
        /// </summary>
        protected IEnumerable<int> DejOidVybranychDatVolajicihoPrvku()
        {
            // Items whose key is not an int are left out.
            return this.DejVybranaDataVolajicihoPrvku().Where(x => x.Key is int).Select(x => (int)x.Key);
        }

        /// <summary>
        /// Vrátí GUIDy vybraných dat volajícího prvku
        /// </summary>
        protected IEnumerable<Guid> DejGuidVybranychDatVolajicihoPrvku()
        {
            // Items carrying a GlobalKey contribute it directly.
            List<Guid> guids = this.DejVybranaDataVolajicihoPrvku().Where(x => x.GlobalKey != null).Select(x => x.GlobalKey.Value).ToList();
            var removes = this.DejVybranaDataVolajicihoPrvku().Where(x => x.Key is int).Select(x => (int)x.Key);
            if (removes.Any())
            {
                using var s = Torravio.Framework.SupervisorCore.GetSession();
                // Items with int keys are looked up by Oid to read their GUID. The class info
                // comes from the first selected item's type, so all selected items are expected to
                // share it.
                var data = s.SelectData(s.GetClassInfo(this.DejVybranaDataVolajicihoPrvku().Select(x => x.DataType).FirstOrDefault()), new DevExpress.Data.Filtering.CriteriaOperatorCollection() { DevExpress.Data.Filtering.CriteriaOperator.Parse("GUID.GUID") }, new DevExpress.Data.Filtering.InOperator("Oid", removes), true, 0); //V této verzi neumím s GUIDem, takže je to trochu workaround s OID...
                // Union drops duplicates, and values that are not Guid are ignored.
                return guids.Union(data.Select(x => x[0]).OfType<Guid>()); //V této verzi neumím s GUIDem, takže je to trochu workaround s OID...

            }
            return guids;
        }
    }
}
