using System.ComponentModel;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Month selector; it currently adds no members to the base control.
    /// </summary>
    [DisplayName("Měsíc")]
    /// <summary>
    /// Uživatelské rozhraní s převažujícím použitím pro zobrazení informace o měsíci nebo nastavení měsíce. Nastavení se provede
    /// pomocí rolovacího pole v uživatelském rozhraní nebo pomocí programu. Program si computed properity může převést interní formát na jiný, které je v předchozím měsíci nebo v někdejším roce a obdobně.
    /// </summary>
    public class AXMonthControl : AXControl
    {
        public AXMonthControl(AXForm form, string name = null) : base(form, name)
        {
        }
    }
}
