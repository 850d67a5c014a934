/*
 * Carries one change notification about a bindable object. It holds the reason, the property name
 * with its new and old values, and flags that handlers set, such as Cancel and BecomeEditable.
 * When the object holds value infos, the Error text lives on the property's IAXValueInfo;
 * otherwise it is kept in a private field. Helper predicates let handlers test the reason and the
 * property name in one call. The dialog and wait-window methods forward to SupervisorCore.
 */
using System;


namespace Torravio.Framework
{
    public class IAXObjectChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Fallback error storage, used by the Error getter only when there is no value info; the
        /// setter always updates it as well.
        /// </summary>
        private string lastError;

        public AXDataRule Rules { get; set; }
        public void SuspendValidations()
        {
            // With Rules unset, both suspend and resume do nothing.
            Rules?.SuspendValidations();
        }

        public void ResumeValidations()
        {
            Rules?.ResumeValidations();
        }

        public IAXBindableObject Data { get; set; }
        public string PropertyName { get; set; }
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public IAXObjectChangedReasonEnum Reason { get; set; }

        public IAXValueInfo ValueInfo
        {
            get
            {
                // Looked up anew on every access from Data's Values by PropertyName; it is null
                // when Data does not hold value infos.
                if (Data is IAXValueInfosHolder)
                {
                    return (Data as IAXValueInfosHolder).Values.GetValueInfo(PropertyName);
                }
                return null;
            }
        }

        public IAXObjectChangedEventArgs()
        {
            
        }

        public IAXObjectChangedEventArgs(IAXBindableObject data, IAXObjectChangedReasonEnum reason)
        {
            this.Data = data;
            this.Reason = reason;
            this.Error = null;
        }

        public IAXObjectChangedEventArgs(IAXBindableObject data, IAXObjectChangedReasonEnum reason, string propertyName, object newValue, object oldValue = null)
        {
            this.Data = data;
            this.Reason = reason;
            this.PropertyName = propertyName;
            this.NewValue = newValue;
            this.OldValue = oldValue;
            // Assigning through the Error setter clears any existing error on the property's value
            // info when Data holds one.
            this.Error = null;
        }

        public bool BecomeEditable { get; set; }

        public string Error
        {
            get
            {
                // A value info's error takes precedence over lastError, even when the value info's
                // error is null.
                if (ValueInfo != null) return ValueInfo.Error;
                return lastError;
            }
            set
            {
                if (ValueInfo != null) ValueInfo.Error = value;
                lastError = value;
            }
        }

        /// <summary>
        /// Loaded and Updated both count as a reset of the whole object, so handlers treat them as
        /// touching every property.
        /// </summary>
        public bool IsReset => (Reason == IAXObjectChangedReasonEnum.Loaded) || (Reason == IAXObjectChangedReasonEnum.Updated);
        /// <summary>
        /// Null, empty and whitespace-only errors all count as valid.
        /// </summary>
        public bool IsValid => string.IsNullOrWhiteSpace(Error);
        public bool IsResetOrPropertyName(params string[] propertynames)
        {
            // A reset answers true whatever names are passed. Otherwise only a PropertyChanged
            // with an exact, case-sensitive name match does, and an empty name list gives false.
            if (IsReset) return true;
            if (Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                foreach (string p in propertynames)
                {
                    if (p == PropertyName) return true;
                }
            }
            return false;
        }
        public bool IsPropertyChanged(params string[] propertynames)
        {
            if (Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                foreach (string p in propertynames)
                {
                    if (p == PropertyName) return true;
                }
            }
            return false;
        }
        public bool IsNewOrPropertyChanged(params string[] propertynames)
        {
            // Loaded counts only when Data is an IAXObject whose IsNew is true; a load of an
            // existing object needs a name match on PropertyChanged instead.
            if ((Reason == IAXObjectChangedReasonEnum.Loaded) && (Data is IAXObject) && (Data as IAXObject).IsNew) return true;
            if (Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                foreach (string p in propertynames)
                {
                    if (p == PropertyName) return true;
                }
            }
            return false;
        }
        public override string ToString()
        {
            return $"{Data},{Reason},{NewValue},{OldValue}";
        }

        /// <summary>
        /// True for a Deleted reason, or when the ToBeDeleted property has just changed and now
        /// reads true.
        /// </summary>
        public bool ToBeDeleted => (Reason == IAXObjectChangedReasonEnum.Deleted) || 
            ((Reason == IAXObjectChangedReasonEnum.PropertyChanged) && (PropertyName == nameof(IAXPersistentObject.ToBeDeleted)) && (Data is IAXPersistentObject) && (Data as IAXPersistentObject).ToBeDeleted);
        /// <summary>
        /// The mirror case: the ToBeDeleted property just changed and now reads false. Any other
        /// reason gives false.
        /// </summary>
        public bool NotToBeDeleted => (Reason == IAXObjectChangedReasonEnum.PropertyChanged) && (PropertyName == nameof(IAXPersistentObject.ToBeDeleted)) && (Data is IAXPersistentObject) && !(Data as IAXPersistentObject).ToBeDeleted;
        /// <summary>
        /// Unlike IsNewOrPropertyChanged, this requires Data to be an IAXPersistentObject.
        /// </summary>
        public bool IsCreated => (Reason == IAXObjectChangedReasonEnum.Loaded) && (Data is IAXPersistentObject) && (Data as IAXPersistentObject).IsNew;

        public bool Cancel { get; set; }

        public void ShowDialogMessage(string message)
        {
            SupervisorCore.ShowDialogMessage(message, "", SupervisorCore.AXDialogButtons.OK, null);
        }

        public SupervisorCore.AXDialogResultEnum ShowDialogMessage(string message, string title, SupervisorCore.AXDialogButtons yesNo, SupervisorCore.AXDialogIcons question = SupervisorCore.AXDialogIcons.Question)
        {
            return SupervisorCore.ShowDialogMessage(message, title, yesNo, question);
        }

        /// <summary>
        /// The wait window is hidden in finally, so it also closes when the action throws; the
        /// exception still propagates.
        /// </summary>
        public void IndicateDataLoading(string actionName, Action value)
        {
            SupervisorCore.ShowWaitWindow(actionName);
            try
            {
                value();
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
