/*
 * Base type for application tasks, plus a concrete automatic task built from a task kind and a
 * data type. A task reads the signed-in user's right on first access and keeps it for the life of
 * the instance. Callers get a form through DejForm, which defers to the overridable
 * GetFormInternal. An automatic task takes its name from a kind prefix plus the type's local name,
 * and its caption from the declined type name, with fixed captions for three types when
 * Projekt2010 is set. The attribute classes pass either a name, caption and image, or a task type,
 * to their shared base.
 */
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{

    public abstract class Uloha : AXFormTask
    {
        public virtual bool LzeSpustitVicekrat { get { return true; } }

        /// <summary>
        /// Pokud je true, zobrazí se v panu účtu jako záložka, jinak v panelu úkolů.
        /// </summary>
        public virtual bool? SpustitVZalozkach { get; }

        /// <summary>
        /// Vrací výchozí moduly pro editor úkolu.
        /// </summary>
        public virtual ModulEnum Moduly { get { return ModulEnum.Jadro; } }

        /// <summary>
        /// Pokud je vyplněno, zapíše toto právo jako výchozí pro tuto úlohu.
        /// </summary>
        protected virtual UzivatelskePravoKUloze.PravoKUlozeEnum VychoziPravo { get { return UzivatelskePravoKUloze.PravoKUlozeEnum.Vše; } }

        /// <summary>
        /// Null until PravoKUloze is first read. After that it is never recomputed, so role changes
        /// made later do not affect this instance.
        /// </summary>
        UzivatelskePravoKUloze.PravoKUlozeEnum? _pravoKUloze;
        /// <summary>
        /// Právo k uživatelské úloze.
        /// </summary>
        public UzivatelskePravoKUloze.PravoKUlozeEnum PravoKUloze
        {
            get
            {
                // With a signed-in role, the role's DejPravo decides the right for this task.
                // Otherwise the overridable default applies, which is Vše unless a derived task
                // changes it.
                if (!_pravoKUloze.HasValue)
                    _pravoKUloze = Role.RolePrihlasenehouzivatele != null ? Role.RolePrihlasenehouzivatele.DejPravo(this) : VychoziPravo;
                
                return _pravoKUloze.Value;
            }
        }

        /// <summary>
        /// Vrací View pro danou úlohu.
        /// </summary>
        protected virtual object GetFormInternal()
        {
            return null;
        }
        
        /// <summary>
        /// Tovární metoda vracející formulář této úlohy
        /// NEPŘEKRÝVAT
        /// </summary>
        public object DejForm()
        {
            // Derived tasks supply their form by overriding GetFormInternal, which returns null in
            // the base.
            return this.GetFormInternal();
        }

        /// <summary>
        /// Vrací titulek a jméno této úlohy.
        /// </summary>
        public override string ToString()
        {
            // Without a data type, caption, name and kind are joined by " - ". With one, the
            // type's Name and a hyphen go in front, so a task for type Ucet starts with "Ucet-".
            if (DataTypAutomatickeUlohy == null)
                return $"{Caption} - {Name} - {TypAutomatickeUlohy}";

            return $"{DataTypAutomatickeUlohy.Name}-{Caption} - {Name} - {TypAutomatickeUlohy}";
        }

        /// <summary>
        /// Any right other than Žádné counts as access. This reads the cached right, so it reflects
        /// the role as it was at the first read.
        /// </summary>
        public bool MaPrihlasenyUzivatelPravoKUloze { get { return PravoKUloze != UzivatelskePravoKUloze.PravoKUlozeEnum.Žádné; } }

        public TypUlohyEnum? TypAutomatickeUlohy { get; set; }
        public Type DataTypAutomatickeUlohy { get; set; }

        public static Uloha DejUlohuPodleNazvu(string nazev)
        {
            // The as cast gives null when the task found under this name is not an Uloha.
            return SupervisorCore.GetTaskByName(nazev) as Uloha;
        }
    }

    public class AutomatickaUloha : Uloha
    {
        public AutomatickaUloha(TypUlohyEnum typ, Type typdat, string obrazek = null)
        {
            TypAutomatickeUlohy = typ;
            DataTypAutomatickeUlohy = typdat;

            // The name depends only on kind and type, so the same pair always yields the same
            // name.
            Name = DejJmenoAutomatickeUlohy(typ, typdat);
            // The caption is the declined form of the type's local name with its first letter
            // upper-cased. A null result from the declension leaves Caption null.
            Caption = Cestina.VysklonujPodstaneJmeno(typdat.GetLocalName(), Cestina.PadovaOtazkaEnum.Co, ((typ == TypUlohyEnum.Ciselnik || typ == TypUlohyEnum.Kniha) ? Cestina.CisloEnum.Jednotne : Cestina.CisloEnum.Jednotne))?.ToFirstUpper();

            // When Projekt2010 is set, these three data types get fixed captions that replace the
            // declined one, but only for the listed kinds. Other kinds keep the declined caption.
            if (SupervisorKlasikCore.Projekt2010)
            {

                if (typdat == typeof(ObjednavkaVystavena))
                {
                    if (typ == TypUlohyEnum.Kniha)
                        Caption = "Objednávky";
                    if (typ == TypUlohyEnum.Doklad)
                        Caption = "Objednávka";
                }

                if (typdat == typeof(ObchodniZakazka))
                {
                    if (typ == TypUlohyEnum.Kniha)
                        Caption = "Zakázky";
                    if (typ == TypUlohyEnum.Karta)
                        Caption = "Zakázka";
                }
                
                if (typdat == typeof(DodaciList))
                {
                    if (typ == TypUlohyEnum.Kniha)
                        Caption = "Dodací listy";
                    if (typ == TypUlohyEnum.Doklad)
                        Caption = "Dodací list";
                }

            }




            // The image is assigned last and stays null when none is passed.
            ImageName = obrazek;
        }

        public static string DejJmenoAutomatickeUlohy(TypUlohyEnum typ, Type typdat)
        {
         
            // The name is a kind prefix followed by the type's local name. For example, Kniha with
            // local name X gives "knihaX", and any kind other than these four gets the prefix
            // "uloha".
            switch (typ)
            {
                case TypUlohyEnum.Kniha:
                    return "kniha" + typdat.GetLocalName();
                case TypUlohyEnum.Ciselnik:
                    return "ciselnik" + typdat.GetLocalName();
                case TypUlohyEnum.Karta:
                    return "karta" + typdat.GetLocalName();
                case TypUlohyEnum.Doklad:
                    return "doklad" + typdat.GetLocalName();
                default:
                    return "uloha" + typdat.GetLocalName();
            }

        }

        /// <summary>
        /// Vrací View pro danou úlohu.
        /// </summary>
        protected override object GetFormInternal()
        {
            return null;
        }
    }

    #region Atributy

    /// <summary>
    /// Marks a detail task. It forwards either name, caption and image, or a task type, unchanged
    /// to the base attribute.
    /// </summary>
    public class UlohaDetailuAttribute : VychoziUlohaAttribute
    {
        public UlohaDetailuAttribute(string name, string caption, string imagename = null)
            : base(name, caption, imagename)
        {

        }

        public UlohaDetailuAttribute(Type typUlohy)
            : base(typUlohy)
        { }


    }

    public class UlohaSeznamuAttribute : VychoziUlohaAttribute
    {
       

        public UlohaSeznamuAttribute()
          :base()
        {

        }

        public UlohaSeznamuAttribute(Type typUlohy)
            : base(typUlohy)
        { }

        /// <summary>
        /// Protected, so only the book and code-list attributes below set name and caption
        /// directly. Users of this attribute pass nothing or a task type.
        /// </summary>
        protected UlohaSeznamuAttribute(string name, string caption, string imagename = null)
            : base(name, caption, imagename)
        {

        }

    }

    public class UlohaKnihyAttribute : UlohaSeznamuAttribute
    {
        public UlohaKnihyAttribute(string name, string caption, string imagename = null)
            : base(name, caption, imagename)
        {
            
        }
    }

    public class UlohaCiselnikuAttribute : UlohaSeznamuAttribute
    {
        public UlohaCiselnikuAttribute(string name, string caption, string imagename = null)
            : base(name, caption, imagename)
        {
           
        }
    }



    #endregion
}
