using Torravio.Framework.Application;
using System.Collections.Generic;

namespace Torravio.Framework {
    /// <summary>
    /// Předek informací o kontextovém menu, odvozený od <see cref="AXBehaviourInfoBase"/>.
    /// </summary>
    public abstract class AXContextMenuInfo : AXBehaviourInfoBase {

        /// <summary>
        /// Nastaví menu
        /// </summary>
        /// <param name="menu">
        /// Instance třídy <see cref="AXMenu"/> pro zobrazení kontextové nabídky
        /// </param>
        public abstract void SetMenu(AXMenu menu);


        /// <summary>
        /// vrací položky menu k vytvoření
        /// </summary>
        public abstract IEnumerable<AXMenuItem> GetCreateMenuItems();

        /// <summary>
        /// zda je k dispozici detail
        /// </summary>
        public abstract bool HasDetail { get; }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="forControl">
        /// Argument je předán konstruktoru třídy <see cref="AXBehaviourInfoBase"/>.
        /// </param>
        public AXContextMenuInfo(IAXInteractive forControl) : base(forControl) { }


        /// <summary>
        /// provede výchozí akci
        /// </summary>
        public virtual void PerformDefaultAction() { }
        

    }
}
