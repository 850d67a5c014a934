using System;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// A single report condition, meaning the operator, its variant and its values, which produce
    /// the Criteria.
    /// </summary>
    public interface IPodminkaSestavy
    {
        CriteriaOperator Criteria { get; }
        Type Typ { get; }

        bool Vybrana { get; set; }

        /// <summary>
        /// Values are addressed by index, and PocetHodnot gives how many indexes the current
        /// operator uses.
        /// </summary>
        object DejHodnotu(int i);
        void NastavHodnotu(int i, object value);

        string Mask { get; }
        OperatorPodminkyEnum TypOperatoru { get; set; }
        /// <summary>
        /// Where and Having choose the clause the condition goes into, and Never keeps it out of
        /// the query.
        /// </summary>
        VariantaPodminkySestavyEnum Varianta { get; set; }
        CriteriaOperator GetLookupCriteria();

        int PocetHodnot { get; }

        /// <summary>
        /// Raised when a value set through NastavHodnotu changes, so that listeners can rebuild the
        /// criteria.
        /// </summary>
        event EventHandler HodnotyZmeneny;
    }

    /// <summary>
    /// Podmínka sestavy může nabízet tento kontrakt
    /// v případě,že uživatel může zadávat více hodnot
    /// pro jeden jeden operator ( bývá to většinou JeJednimZ ), takže  jedna podmínka přeběhne do více
    /// podmínek na serveru, které se nakonec připojují operátorem OR
    /// </summary>
    public interface ISeznamHodnotPodminky
    {
        /// <summary>
        /// When this is true, one condition is split into several server conditions that are joined
        /// with OR.
        /// </summary>
        bool PodporujeSeznam { get; }
        string NapovedaSeznamu { get; }
    }

    /// <summary>
    /// Members are numbered implicitly from 0, so new operators must be added at the end to keep
    /// stored values stable.
    /// </summary>
    public enum OperatorPodminkyEnum
    {
        RovnaSe = 0,
        NeRovnaSe,
        JeVetsi,
        JeVetsiRovno,
        JeMensi,
        JeMensiRovno,
        ZacinaNa,
        Obsahuje,
        JePrazna,
        JeMezi,
        NeniPrazdna,
        Neobsahuje,
        JeJednimZ
    }

    /// <summary>
    /// Implicit values run from 0 to 2, with Where as the default.
    /// </summary>
    public enum VariantaPodminkySestavyEnum
    {
        Where = 0,
        Having,
        Never
    }
}
