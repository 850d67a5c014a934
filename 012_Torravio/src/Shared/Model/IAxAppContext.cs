using System.Collections.Generic;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Informace o aplikačním kontextu – společnost, uživatel, licence, role.
    /// </summary>
    public interface IAxAppContext
    {
        /// <summary>
        /// Current accounting year of the context.
        /// </summary>
        IAxYear Year { get; }

        /// <summary>
        /// Informace o subjektu, který je vlastníkem použité licence.
        /// </summary>
        IAxCompany Subject { get; }

        /// <summary>
        /// Informace o použité licenci.
        /// </summary>
        IAxLicence Licence { get; }

        /// <summary>
        /// Informace o aktuálním měsíci v případě závěrky mzdy.
        /// </summary>
        IAxSalaryClosing SalaryClosing { get; }

        /// <summary>
        /// Informace o aktuálním datu v případě závěrky Skladové obsluhy.
        /// </summary>
        IAxStockClosing StockClosing { get; }

        /// <summary>
        /// Aktuálně nastavená měna v nastavení.
        /// </summary>
        IAxCurrency Currency { get; }

        /// <summary>
        /// Seznam SMTP serverů.
        /// </summary>
        IEnumerable<IAxSMTPSetting> SMTPSettings { get; }

        /// <summary>
        /// Informace o závěrce majetku.
        /// </summary>
        IAxAssetClosing AssetClosing { get; }

        /// <summary>
        /// Aktuální uživatelský kontext.
        /// </summary>
        IAxUserContext UserContext { get; }

        /// <summary>
        /// Aktuální rolový kontext.
        /// </summary>
        IAxRoleContext RoleContext { get; }
    }
}
