namespace Torravio.Framework
{
    /// <summary>
    /// Warning lets the record be saved, while Error blocks saving until the rule holds.
    /// </summary>
    public enum AxDataRuleActionTypeEnum
    {
        /// <summary>
        /// Zobrazí se varovná hláška uživateli a záznam jde uložit.
        /// </summary>
        Warning,
        /// <summary>
        /// Zobrazí se chyba a záznam nepůjde uložit dokud to je porušeno.
        /// </summary>
        Error
    }
}
