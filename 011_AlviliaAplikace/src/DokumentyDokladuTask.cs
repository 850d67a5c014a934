/*
 * Shows the files attached to an accounting voucher next to lookups and check boxes for its
 * Zakazka, Stredisko, Schvaleno and Proplatit values. SetData takes an IAXDataDescription and
 * builds a PDFDokumentCursor snapshot: the ids, the file URLs from the voucher's folder and the
 * current flags. nastavzakazku then copies these into the controls. When a lookup or the Proplatit
 * box changes, the new value is written back through the FakturaDosla rules (Validace.FastUpdate),
 * and the creator FormKniha is reloaded. Change events from the session and from the creator form
 * keep the controls in step with the voucher.
 */
using Torravio.Framework;
using Alvilia.Komunikace;
using DevExpress.Data.Filtering;
using System;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System.Linq.Expressions;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Sets only a Caption, and from GetFormInternal returns a new DokumentyDokladuForm.
    /// </summary>
    public class DokumentyDokladuTask : Uloha
    {
        public DokumentyDokladuTask()
        {
            Caption = "Dokumenty dokladu";
        }
        protected override object GetFormInternal()
        {
            
            return new DokumentyDokladuForm();
            
        }
    }


    /// <summary>
    /// Virtual hooks (LzeProplatit, PriZmeneProplatit, PriZmeneZakazky, PriZmeneStrediska,
    /// OznamProplacenoChanged, nastavzakazku) let derived forms change which vouchers are written
    /// to and how.
    /// </summary>
    public class DokumentyDokladuForm : FormKlasik
    {
        private AXCustomControl viewer;
        /// <summary>
        /// The snapshot of the voucher being shown. It is replaced by SetData and cleared on
        /// Dispose.
        /// </summary>
        public PDFDokumentCursor Data { get; set; }

        private AXLookUpControl hledacekZakazek;

        private AXLookUpControl hledacekStredisko;
        private AXCheckBoxControl checkSchvaleno;
        private AXCheckBoxControl checkZaplatit;

        /// <summary>
        /// Returns false here, and it is virtual so derived forms can return true.
        /// </summary>
        public virtual bool PodporujeImportPokladnihoDokladuZISDOC => false;

        public DokumentyDokladuForm(AXFormTask task=null) : base(task)
        {

        }
        /// <summary>
        /// Creates the four edit controls and the document viewer. The controls are marked
        /// AlwaysEditable and their change handlers are attached here.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            hledacekZakazek = new AXLookUpControl(this, "zakhle") { Caption = "Zakazka", Enabled = true };
            hledacekZakazek.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Zakazka));
            hledacekZakazek.AlwaysEditable = true;
            hledacekZakazek.DataChanged += HledacekZakazek_DataChanged;
            // Only Zakazka records whose Stav.JeUkoncena is false can be chosen.
            hledacekZakazek.Criteria = new BinaryOperator("Stav.JeUkoncena", false);
            Add(hledacekZakazek);
            hledacekStredisko = new AXLookUpControl(this, "strehle") { Caption = "Středisko", Enabled = true };
            hledacekStredisko.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Stredisko));
            hledacekStredisko.AlwaysEditable = true;
            hledacekStredisko.DataChanged += HledacekStredisek_DataChanged;
            Add(hledacekStredisko);

            checkSchvaleno = new AXCheckBoxControl(this, "schvaleno") { Caption = "Schváleno", Enabled = true };
            checkSchvaleno.AlwaysEditable = true;
            checkSchvaleno.DataChanged += CheckSchvaleno_DataChanged;
            Add(checkSchvaleno);

            checkZaplatit = new AXCheckBoxControl(this, "zaplatit") { Caption = "Proplatit", Enabled = true };
            checkZaplatit.AlwaysEditable = true;
            // Both check boxes share one handler, which ignores every sender except checkZaplatit,
            // so toggling Schvaleno writes nothing back.
            checkZaplatit.DataChanged += CheckSchvaleno_DataChanged;
            Add(checkZaplatit);

            // The viewer is identified only by the control type name "document". Nothing in this
            // form sets its content directly.
            viewer = new AXCustomControl(this,"viewer") { ControlTypeName = "document" };
            Add(viewer);

            
        }

        public override string SerializationType
        {
            get
            {
                return "DokumentyDokladuForm";
            }
            
        }


        public event EventHandler ProplacenoChanged;


        /// <summary>
        /// Subscribes to the creator form's ObjectChanged only when the form was opened from
        /// another form that exists.
        /// </summary>
        public override void AfterRun()
        {
            base.AfterRun();

            if (Interaction?.Creator?.Form != null)
            {
                Interaction.Creator.Form.ObjectChanged += Form_ObjectChanged;
            }
           
        }

        /// <summary>
        /// A change reported as "Proplatit" on the creator form ticks the Proplatit box, which goes
        /// through the usual write-back handler.
        /// </summary>
        private void Form_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == "Proplatit")
            {
                checkZaplatit.Checked = true;
            }
        }


        /// <summary>
        /// F7 ticks Proplatit and reports the key as handled. Every other key goes to the base
        /// form.
        /// </summary>
        public override bool KeyPressed(string key, bool alt, bool control)
        {
            if(key=="F7")
            {
                checkZaplatit.Checked = true;
                return true;
            }
            return base.KeyPressed(key, alt, control);
        }
        /// <summary>
        /// Writes the Proplatit state only when a voucher is loaded and LzeProplatit accepts it.
        /// ProplacenoChanged is raised only when OznamProplacenoChanged is true and the box was
        /// ticked, not when it was cleared.
        /// </summary>
        private void CheckSchvaleno_DataChanged(object sender, EventArgs e)
        {
            if (sender != checkZaplatit)
                return;

            var data= Data?.Data;
            if (data != null && LzeProplatit(data))
            { 
                PriZmeneProplatit(data, checkZaplatit.Checked);
                if (OznamProplacenoChanged && checkZaplatit.Checked)
                    ProplacenoChanged?.Invoke(this, new EventArgs());

            }
        }

        /// <summary>
        /// False here, so ProplacenoChanged is never raised unless a derived form overrides this.
        /// </summary>
        protected virtual bool OznamProplacenoChanged => false;

        /// <summary>
        /// Accepts only descriptions whose DataType is exactly FakturaDosla. A null description
        /// gives false.
        /// </summary>
        protected virtual bool LzeProplatit(IAXDataDescription data)
        {
          return data?.DataType == typeof(FakturaDosla);
        }
        /// <summary>
        /// Writes PovolenoProplatit through the registered FakturaDosla rules. If the rules are not
        /// a Validace&lt;FakturaDosla&gt;, nothing is written.
        /// </summary>
        protected virtual void PriZmeneProplatit(IAXDataDescription data, bool proplatit)
        {
            var functions = DataSpace.GetIAXObjectRules(typeof(FakturaDosla)) as Validace<FakturaDosla>;
            if (functions != null)
            {
                functions.FastUpdate(x => x.PovolenoProplatit, data, proplatit);
            }
            
        }
        /// <summary>
        /// Attaches to the session's ObjectChanged so that edits made elsewhere to the shown
        /// voucher refresh the lookups. Dispose detaches the handler.
        /// </summary>
        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            base.AfterDataSpaceSet(dataSpace);
            dataSpace.Session.ObjectChanged += Session_ObjectChanged;
        }

        /// <summary>
        /// Reacts only when the changed object's Oid equals the cursor's DokladOid and the property
        /// is "Zakazka". It then reloads all four controls from the current snapshot.
        /// </summary>
        private void Session_ObjectChanged(object sender, ObjectChangeEventArgs e)
        {
            if (e.Object is DatovyObjekt dato && dato.Oid == Data?.DokladOid )
            {
                if (e.PropertyName == "Zakazka")
                {
                    nastavzakazku();
                }

                
            }


        }

        /// <summary>
        /// Detaches from the session before base disposal, so the session no longer holds a
        /// reference to this form, and drops the snapshot.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DataSpace?.Session != null) { 
                    DataSpace.Session.ObjectChanged-= Session_ObjectChanged;

                }

                Data = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the given voucher: its files (from the voucher's folder) and its job, cost centre, approval and
        /// payment release. Without <paramref name="force"/> the voucher already shown is not loaded again.
        /// </summary>
        public void SetData(IAXDataDescription data, bool force)
        {
            // Skips the reload when the same key and DataType are already shown, unless force is
            // set. Two null descriptions also count as the same.
            if (!force && Data != null && Equals(Data.Data?.Key, data?.Key) && Data.Data?.DataType == data?.DataType)
                return;
            var pdf = new PDFDokumentCursor { Data = data };
            // Only a description that resolves to a Doklad fills the cursor. Otherwise the cursor
            // carries just the description, with zero ids and no files.
            if (data?.GetDataObject(DataSpace.Session) is Doklad doklad)
            {
                pdf.DokladOid = doklad.Oid;
                pdf.SlozkaOid = doklad.GUID?.Slozka?.Oid ?? 0;
                // Lists only folder entries that have a Soubor, each with its current-version URL,
                // its name without extension and its extension. With no GUID or folder, the list
                // is an empty array.
                pdf.Urls = doklad.GUID?.Slozka?.Soubory.Where(x => x.Soubor != null)
                    .Select(x => new PDFDokumentFileInfo { Url = x.Soubor.UrlAktualniVerze, Nazev = System.IO.Path.GetFileNameWithoutExtension(x.Soubor.Nazev), Pripona = x.Soubor.Pripona })
                    .ToArray() ?? new PDFDokumentFileInfo[0];
                // An id of 0 means the voucher has no Zakazka or Stredisko. nastavzakazku turns 0
                // into a null lookup value.
                pdf.ZakazkaOid = doklad.Zakazka?.Oid ?? 0;
                pdf.StrediskoOid = doklad.Stredisko?.Oid ?? 0;
                pdf.Schvaleno = doklad.Schvaleno;
                // Proplatit is taken only from a FakturaDosla. Any other Doklad gets false.
                pdf.Proplatit = (doklad as FakturaDosla)?.PovolenoProplatit ?? false;
            }
            Data = pdf;
            nastavzakazku(pdf);
        }

        /// <summary>
        /// Rebuilds the snapshot and the controls from the current description, bypassing the
        /// same-voucher check in SetData.
        /// </summary>
        public void update()
        {
            if (Data?.Data != null)
            {
                SetData(Data?.Data, true);
            }
        }

        public void NastavZakazku(Zakazka z)
        {
            hledacekZakazek.Data = z;

        }
        public void NastavStredisko(Stredisko s)
        {
            hledacekStredisko.Data = s;
        }
        public void NastavSchvaleno(bool schvaleno)
        {
            checkSchvaleno.Data = schvaleno;
        }

        public void NastavProplatit(bool? proplatit)
        {
            checkZaplatit.Data = proplatit;
        }

        /// <summary>
        /// Fills the controls either straight from the description, when it is itself a Doklad, or
        /// from the ids stored in the cursor.
        /// </summary>
        protected virtual void nastavzakazku(PDFDokumentCursor pdf = null)
        {
            pdf = pdf ?? Data;
            // Reads values live from the Doklad object. For a FakturaDosla this includes
            // PovolenoProplatit; any other Doklad passes null to the Proplatit box.
            if (Data?.Data is Doklad dcl)
            {
                NastavZakazku(dcl.Zakazka);
                NastavStredisko(dcl.Stredisko);
                NastavSchvaleno(dcl.Schvaleno);
                NastavProplatit((dcl as FakturaDosla)?.PovolenoProplatit);
            }

            else if (pdf?.DokladOid > 0)
            {
                // Loads each referenced object by its id from the session. An id of 0 clears the
                // lookup instead.
                if (pdf.ZakazkaOid > 0)
                {
                    NastavZakazku(DataSpace.Session.GetObjectByKey<Zakazka>(pdf.ZakazkaOid));

                }
                else
                {
                    NastavZakazku(null);
                }


                if (pdf.StrediskoOid > 0)
                {

                    NastavStredisko(DataSpace.Session.GetObjectByKey<Stredisko>(pdf.StrediskoOid));

                }
                else
                {
                    NastavStredisko(null);
                }
                NastavSchvaleno(pdf.Schvaleno);
                NastavProplatit(pdf.Proplatit);


            }
        }





        /// <summary>
        /// Writes the chosen Zakazka back to the current voucher while the wait window is shown,
        /// then reloads the creator form's list so it shows the new value. If no voucher is loaded,
        /// it does nothing.
        /// </summary>
        private void HledacekZakazek_DataChanged(object sender, EventArgs e)
        {

            var data = Data?.Data;
            if (data == null)
                return;
            SupervisorCore.ShowWaitWindow("upravuji data ...");
            var newZakazka = this.hledacekZakazek.Data as Zakazka;
            PriZmeneZakazky(data, newZakazka);

            SupervisorCore.HideWaitForm();

            // The reload happens only when the creator form is a FormKniha.
            if (Interaction?.Creator?.Form is FormKniha parentForm)
            {
                parentForm.ReloadData(false);
                  
            }

        }

        /// <summary>
        /// Writes only when the description is a FakturaDosla, and only through its registered
        /// Validace rules.
        /// </summary>
        protected virtual void PriZmeneZakazky(IAXDataDescription data, Zakazka zakazka)
        {
            if (data is FakturaDosla)
            {
                var functions = DataSpace.GetIAXObjectRules(typeof(FakturaDosla)) as Validace<FakturaDosla>;
                if (functions != null)
                {
                    functions.FastUpdate(x => x.Zakazka, data, zakazka);
                }
            }

        }

        /// <summary>
        /// Same flow as the Zakazka handler: wait window, write-back, hide the window, then reload
        /// the creator FormKniha.
        /// </summary>
        private void HledacekStredisek_DataChanged(object sender, EventArgs e)
        {
            var data = Data?.Data;
            if (data == null)
                return;
            SupervisorCore.ShowWaitWindow("upravuji data ...");

            PriZmeneStrediska(data, this.hledacekStredisko.Data as Stredisko);

            SupervisorCore.HideWaitForm();

            if (Interaction?.Creator?.Form is FormKniha parentForm)
            {
                parentForm.ReloadData(false);

            }

        }

        /// <summary>
        /// Unlike PriZmeneZakazky, there is no type check on the description here. The write goes
        /// through the FakturaDosla rules whenever they are registered.
        /// </summary>
        protected virtual void PriZmeneStrediska(IAXDataDescription data,Stredisko stredisko)
        {
            var functions = DataSpace.GetIAXObjectRules(typeof(FakturaDosla)) as Validace<FakturaDosla>;
            if (functions != null)
            {
                functions.FastUpdate(x => x.Stredisko, data, stredisko);
            }
        }
    }

    /// <summary>
    /// A snapshot of one voucher for the form: its description, its ids (0 when absent), its file
    /// list and its flags as read by SetData.
    /// </summary>
    public class PDFDokumentCursor
    {
        public IAXDataDescription Data { get; set; }
        public int DokladOid { get; set; }
        public int SlozkaOid { get; set; }

        /// <summary>
        /// Starts as an empty array, so the file list is never null when SetData does not fill it.
        /// </summary>
        public PDFDokumentFileInfo[] Urls { get; set; } = new PDFDokumentFileInfo[0];
        public int ZakazkaOid { get; set; }


        public int StrediskoOid { get; set; }

        public int CinnostOid { get; set; }

        public int StrojOid { get; set; }
        public bool Schvaleno { get; set; }

        public bool Proplatit { get; set; }
    }

}
