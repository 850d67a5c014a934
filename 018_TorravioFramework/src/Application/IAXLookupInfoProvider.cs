/*
 * Contract for a data-typed field that looks up its value in an XPO class. Implementers supply the
 * lookup info, filter criteria, class metadata, search text, delay and result limit, a mask and a
 * context menu. They also expose a ValueLookedUp event alongside SetLookedUpValue and Validate.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework.Application
{
    public interface IAXLookupInfoProvider : IAXDataTypeProvider
    {
        AXLookupInfoBase GetLookupInfo(bool fast = false);


        event FocusedObjectChangedHandler ValueLookedUp;
        AXLookupInfoBase.LookupInfoSortingTypeEnum SortOrder { get; }
        AXMenu GetContextMenu();
        string GetMask();
        void SetLookedUpValue(object value);
        void Validate();
        string FieldName { get; }
        AXForm Form { get; }
        object Value { get; set; }
        object Data { get; }
        bool HasDetail { get; }
        string ImageFieldName { get; }

        /// <summary>
        /// Keyed by type, so each type maps to at most one form.
        /// </summary>
        Dictionary<Type, AXForm> LookUps { get; }
        void OpenLink();
        CriteriaOperator Criteria { get; }
        XPClassInfo LookupClassinfo { get; }
        string SearchedText { get; set; }
        int SearchingDelay { get; }
        int TopFoundResults { get; }
        bool ComboMode { get; set; }
        bool BufferedSearching { get; }
        string LookupSerializationName { get; }
    }
}
