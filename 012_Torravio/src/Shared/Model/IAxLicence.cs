using System;
using System.Collections.Generic;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje datový objekt <i>AxLicence</i>.
    /// </summary>
    public interface IAxLicence : IAxDataObject
    {
        /// <summary>
        /// Firma na kterou je licence vázaná
        /// </summary>
        /// <c>60-1720-190</c>
        IAxSubject Subject { get; set; }
        /// <summary>
        /// Testovací licence platí od.
        /// </summary>
        DateTime ValidFrom { get; set; }
        /// <summary>
        /// Testovací licence platí do.
        /// </summary>
        DateTime ValidTo { get; set; }
        /// <summary>
        /// Kolik uživatelů je současně povolených.
        /// </summary>
        int NumberOfConcurentConnections { get; set; }
        /// <summary>
        /// Seznam komponent licence.
        /// </summary>

        IEnumerable<IAxLicenceComponent> Components { get; }
        /// <summary>
        /// Seznam databází v licenci.
        /// </summary>

        IEnumerable<IAxLicenceDatabase> Databases { get; }

        /// <summary>
        /// Licence name.
        /// </summary>
        string? Name { get; set; }
    }
}
