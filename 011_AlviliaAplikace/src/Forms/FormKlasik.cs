/*
 * Abstract base form that builds its menu and toolbar actions once the form is loaded, adds one
 * menu button per visible serialization, and chooses a serialization when the form starts running.
 * GenerujMenuJestliJePotreba guards generation with two flags. AktualizujMenu runs that guard and
 * then the PriAktualizaciMenu hook, and a change of ReadOnly also calls it. DejSerializaci tries
 * several lookups in a fixed order: first by the parent form's serialization GUID, then through
 * AplikaceHelper by name and variant, then by variant alone.
 */
namespace Alvilia.Aplikace.Forms
{

    public abstract class FormKlasik : Torravio.Framework.AXForm
    {
        public FormKlasik(Torravio.Framework.AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// The default distinction is Definice; FormKniha overrides it to return Nastaveni.
        /// </summary>
        public virtual Serializace.TypSerializaceEnum DejRozliseni()
        {
            return Serializace.TypSerializaceEnum.Definice;
        }

        /// <summary>
        /// Detail panes can open only for a top-level form, one with no ParentForm.
        /// </summary>
        public override bool CanOpenDetailPanes => ParentForm == null;

        private bool _MenuVygenerovano = false;
        private bool MenuVygenerovano => _MenuVygenerovano;

        public virtual void GenerujMenu()
        {
        }
        /// <summary>
        /// menuGenerovano is true while GenerujMenu and GenerujToolbarAkce run, so a nested call
        /// into GenerujMenuJestliJePotreba during generation does nothing instead of starting
        /// again.
        /// </summary>
        bool menuGenerovano = false;

        protected virtual void GenerujToolbarAkce()
        {

        }

        /// <summary>
        /// Lists serializations of this form's SerializationType whose Viditelna is true, in
        /// ascending Poradi. Each button keeps its Serializace in Tag, so the shared click handler
        /// knows which one to apply.
        /// </summary>
        protected void PridatTlacitkaSerializaci(Torravio.Framework.Application.AXMenu menu)
        {
            foreach (var s in Serializace.DejSerializace(SerializationType).Where(x => x.Viditelna).OrderBy(x => x.Poradi))
            {
                var sb = new Torravio.Framework.Application.AXMenuButton(this);
                sb.ImageName = s.NazevObrazku;
                sb.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Any;
                sb.Caption = s.Nazev;
                sb.Enabled = true;
                sb.Tag = s;
                sb.Clicked += sb_Clicked;
                menu.Items.Add(sb);
            }
        }

        /// <summary>
        /// Clicks from senders that are not AXMenuItem, or whose Tag is not a Serializace, are
        /// ignored.
        /// </summary>
        private async void sb_Clicked(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem ami)
            {
                if (ami.Tag is Serializace serializace)
                {
                    await ChangeSerializationAsync(serializace);
                }
            }
        }

        private void GenerujMenuJestliJePotreba()
        {
            // Runs only on a loaded form. After the first complete run _MenuVygenerovano stays
            // true, so menus are generated once per form instance.
            if (IsLoaded && !MenuVygenerovano && !menuGenerovano)
            {
                menuGenerovano = true;

                GenerujMenu();
                GenerujToolbarAkce();

                // If either generation call throws, these two lines are skipped, so menuGenerovano
                // stays true and later calls skip generation.
                menuGenerovano = false;
                _MenuVygenerovano = true;
            }
        }

        public void AktualizujMenu()
        {
            GenerujMenuJestliJePotreba();

            // The hook runs only after generation has completed.
            if (MenuVygenerovano)
            {
                PriAktualizaciMenu();
            }
        }

        /// <summary>
        /// The base version repeats the guarded generation, which does nothing once the menus
        /// exist.
        /// </summary>
        public virtual void PriAktualizaciMenu()
        {
            GenerujMenuJestliJePotreba();
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            GenerujMenuJestliJePotreba();
            base.OnAfterLoaded(sender, e);
        }

        public override Torravio.Framework.AXSpace GetDefaultSpace()
        {
            return new DatovyProstor();
        }

        public bool ZobrazPouzeSystemoveNastaveni { get; set; }
        public bool ZobrazPouzePodnikoveNastaveni { get; set; }
        public bool ZobrazPouzeNastaveniRole { get; set; }

        /// <summary>
        /// Null when DataSpace is not a DatovyProstor.
        /// </summary>
        public DatovyProstor DatovyProstor => DataSpace as DatovyProstor;


        protected override void OnObjectChanged(object sender, Torravio.Framework.IAXObjectChangedEventArgs e)
        {
            // A ReadOnly change refreshes the menus, so overrides of PriAktualizaciMenu can follow
            // the new state.
            if (e.IsPropertyChanged("ReadOnly"))
            {
                AktualizujMenu();
            }
            base.OnObjectChanged(sender, e);
        }

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);
            var nazevSerializace = Parameters.TryGetParameter<string>("serializace");
            var varianta = Parameters.TryGetParameter<string>("varianta");
            // A serialization is chosen when none is set, or when the "serializace" or "varianta"
            // parameter requests one; a requested one replaces any existing value. Example:
            // Serialization already set and neither parameter given leaves it unchanged.
            if (Serialization == null || nazevSerializace != null || varianta != null)
            {
                Serialization = DejSerializaci(nazevSerializace, varianta);
            }
        }

        protected virtual Serializace DejSerializaci(string nazev = null, string varianta = null)
        {
            Serializace serializace = null;
            // For a child form, the lookup first uses the parent serialization's GUID with the
            // "serializace" parameter as name, and then retries without a name.
            if (ParentForm?.Serialization is Serializace ser)
            {
                // This step reads the parameter directly and does not use the nazev argument.
                var nazevserializace = Parameters.TryGetParameter<string>("serializace");
                serializace = Serializace.DejSerializaci(SerializationType, ser.GUID.GUID.ToString(), nazevserializace);
                if (serializace == null)
                {
                    serializace = Serializace.DejSerializaci(SerializationType, ser.GUID.GUID.ToString());
                }
            }
            if (serializace == null)
            {
                // Fallback lookup by the given name and variant.
                serializace = AplikaceHelper.DejSerializaceObjektu(this, nazev, varianta);
            }
            if (serializace == null)
            {
                // Last fallback by variant only; the method returns null if every lookup fails.
                serializace = AplikaceHelper.DejSerializaciObjektu(this, varianta);
            }
            return serializace;
        }

        public void UlozitNastaveniOkna()
        {
        }
    }
}
