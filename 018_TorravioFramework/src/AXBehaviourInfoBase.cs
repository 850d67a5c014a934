/*
 * Provides static entry points for form-control behaviour such as context menus, lookups, links,
 * filters, navigation and hidden members. Each call is forwarded to the replaceable instance held
 * in AXBehaviour.Default. Most wrappers use null-conditional calls, so they return null, false or
 * a default struct until Default is assigned. GetHiddenMembers and GetSemaphoreData dereference
 * Default directly and therefore need it set. AXBehaviourInfoBase is a holder for one control plus
 * the metadata resolved from that control's data type.
 */
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;

namespace Torravio.Framework
{
    public abstract class AXBehaviour
    {
        public static AXContextMenuInfo GetContextMenuInfo(IAXInteractive forControl)
        {
            // Returns null when no Default behaviour is installed.
            return Default?.GetContextMenuInfoInternal(forControl);
        }

        public static AXCategorizationInfo GetCategorizationInfo(IAXInteractive forControl)
        {
            return Default?.GetCategorizationInfoInternal(forControl);
        }

        public static AXLookupInfoBase GetLookupInfo(IAXInteractive forControl, bool fast = false)
        {
            return Default?.GetLookupInfoInternal(forControl, fast);
        }

        public abstract AXContextMenuInfo GetContextMenuInfoInternal(IAXInteractive forControl);

        public abstract AXCategorizationInfo GetCategorizationInfoInternal(IAXInteractive forControl);
        public abstract AXLookupInfoBase GetLookupInfoInternal(IAXInteractive forControl, bool fast = false);

        public static System.Collections.IList GetComboItems(AXComboColumn forColumn)
        {
            return Default?.GetComboItemsInternal(forColumn);
        }
        /// <summary>
        /// The base implementation returns null, so a subclass that does not override this supplies
        /// no combo items.
        /// </summary>
        public virtual System.Collections.IList GetComboItemsInternal(AXComboColumn forColumn)
        {
            return null;
        }
        public static void OpenLink(IAXInteractive fromControl)
        {
            Default?.OpenLinkInternal(fromControl);
        }
        public abstract void OpenLinkInternal(IAXInteractive fromControl);
        public static void OnDataReloading(IAXInteractive fromControl)
        {
            Default?.OnDataReloadingInternal(fromControl);
        }
        public abstract void OnDataReloadingInternal(IAXInteractive fromControl);


        public static bool CanOpenLink(IAXInteractive forControl)
        {
            // With no Default installed, the null result is turned into false, so links are
            // treated as not openable.
            return Default?.CanOpenLinkInternal(forControl) ?? false;
        }
        public abstract bool CanOpenLinkInternal(IAXInteractive forControl);

        public static IEnumerable<AXNamedFilter> GetFilters(AXNamedFilters forFilters)
        {
            return Default?.GetFiltersInternal(forFilters);

        }
        public abstract IEnumerable<AXNamedFilter> GetFiltersInternal(AXNamedFilters forFilters);


        public static ReachabilityStruct GetControlReachability(IAXInteractive ofControl)
        {
            // Falls back to a default-initialized ReachabilityStruct when Default is null, because
            // a struct result cannot be null.
            return Default?.GetControlReachabilityInternal(ofControl) ?? new ReachabilityStruct(); ;
        }
        public abstract ReachabilityStruct GetControlReachabilityInternal(IAXInteractive ofControl);
        /// <summary>
        /// Must be assigned before the static wrappers return real results. Replacing it redirects
        /// every later static call.
        /// </summary>
        public static AXBehaviour Default { get; set; }

        public static NavigationDecision Navigate(IAXInteractive forControl)
        {
            return Default?.NavigateInternal(forControl);
        }
        public abstract NavigationDecision NavigateInternal(IAXInteractive forControl);

        public abstract List<string> GetHiddenMembersInternal(Type dataType);
        public static List<string> GetHiddenMembers(Type dataType)
        {
            // Has no null check, so calling this while Default is null throws
            // NullReferenceException.
            return Default.GetHiddenMembersInternal(dataType);
        }

        public static Func<Dictionary<int, object>, System.Threading.Tasks.Task> GetSemaphoreData(IAXInteractive forControl, AXView view)
        {
            // Like GetHiddenMembers, this requires Default to be set. The returned delegate takes
            // a dictionary keyed by int and yields a Task.
            return Default.GetSemaphoreDataInternal(forControl, view);
        }
        /// <summary>
        /// This method is protected, so outside code reaches it only through the static
        /// GetSemaphoreData.
        /// </summary>
        protected abstract Func<Dictionary<int, object>, System.Threading.Tasks.Task> GetSemaphoreDataInternal(IAXInteractive forControl, AXView view);
        public abstract AXForm.AXInfoEnumType GetInfoType(AXDataComponent control);
    }

    /// <summary>
    /// Binds one interactive control to the AXMetadata of the data type it exposes. Form, DataSpace
    /// and DataType are derived from that on each read.
    /// </summary>
    public abstract class AXBehaviourInfoBase
    {
        protected AXMetadata _Metadata;

        public AXBehaviourInfoBase(IAXInteractive forControl)
        {
            Control = forControl;
            // Metadata is resolved only when the control implements IAXDataTypeProvider and
            // reports a non-null DataType. Otherwise Metadata and DataType stay null.
            if (forControl is IAXDataTypeProvider provider)
            {
                if (provider.DataType != null)
                {
                    _Metadata = SupervisorCore.GetMetadata(provider.DataType);
                }
            }
        }

        public AXForm Form
        {
            get
            {
                // Each link in the chain Control, Form, DataSpace returns null instead of throwing
                // when the previous link is missing.
                if (Control == null)
                {
                    return null;
                }
                return Control.Form;
            }
        }

        public AXSpace DataSpace
        {
            get
            {
                if (Form == null)
                {
                    return null;
                }
                return Form.DataSpace;
            }
        }

        public Type DataType
        {
            get
            {
                // Reads the type back from the resolved metadata, not from the control.
                if (Metadata is null)
                {
                    return null;
                }
                return Metadata.DataType;
            }
        }

        public AXMetadata Metadata
        {
            get
            {
                return _Metadata;
            }
        }

        /// <summary>
        /// Setting this after construction does not recompute _Metadata, which still reflects the
        /// control given to the constructor.
        /// </summary>
        public IAXInteractive Control { get; set; }
    }
}
