/*
 * Builds a form of labelled input fields so a caller can collect parameter values by name. Each
 * Add method creates one control with a Name, Caption and data type, puts the initial value into
 * Data, and adds the control to the form. GetParameter later finds a control by that same Name
 * among the MainPane controls and returns its current Data. Names should therefore be unique,
 * because the first matching control wins.
 */
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;

namespace Torravio.Framework
{
    public class AXParametersDialogForm : AXForm
    {
        public AXParametersDialogForm(AXFormTask task = null) : base(task)
        {
        }

        public void AddObject(Type type, string name, string caption = null, object data = null)
        {
            // The extension that tests for a numeric non-decimal type is checked before the
            // decimal case. int gets the "n0" mask and every other matching numeric type gets
            // "n2". Types that match no branch, such as Guid, add no field at all.
            if (type.IsNumericNotDecimal())
            {
                AddNumber(name, caption, data, type == typeof(int) ? "n0" : "n2", type);
                return;
            }
            if (type == typeof(decimal))
            {
                // decimal is shown with the currency mask "c0".
                AddCurrency(name, caption, data, "c0");
                return;
            }
            if (type == typeof(string))
            {
                AddText(name, caption, data, null);
                return;
            }
            if (type == typeof(DateTime))
            {
                AddDateTime(name, caption, data, "d");
                return;
            }
            if (type == typeof(bool))
            {
                AddLogical(name, caption, data);
                return;
            }
        }

        public void AddNumber(string name, string caption = null, object data = null, string mask = null, Type type = null)
        {
            // Numbers use a plain text field whose member type carries the numeric type. When no
            // type is given it defaults to int.
            var number = new AXTextDataField(Form)
            {
                Name = name,
                Caption = caption,
                Mask = mask,
                DataMemberInfo = type ?? typeof(int),
            };
            // The initial value is assigned after the initializer, so DataMemberInfo is already
            // set when Data is written.
            number.Data = data;
            Add(number);
        }

        public void AddCurrency(string name, string caption = null, object data = null, string mask = null)
        {
            var number = new AXTextDataField(Form)
            {
                Name = name,
                Caption = caption,
                Mask = mask,
                DataMemberInfo = typeof(decimal),
            };
            number.Data = data;
            Add(number);
        }

        public void AddDateTime(string name, string caption = null, object data = null, string mask = null)
        {
            var dateTime = new AXDateTimeDataField(Form)
            {
                Name = name,
                Caption = caption,
                Mask = mask,
                DataMemberInfo = typeof(DateTime),
            };
            dateTime.Data = data;
            Add(dateTime);
        }

        public void AddText(string name, string caption = null, object data = null, string mask = null)
        {
            var dateTime = new AXTextDataField(Form)
            {
                Name = name,
                Caption = caption,
                Mask = mask,
                DataMemberInfo = typeof(string),
            };
            dateTime.Data = data;
            Add(dateTime);
        }

        public void AddLogical(string name, string caption = null, object data = null, string mask = null)
        {
            var logical = new AXCheckBoxControl(Form)
            {
                Name = name,
                Caption = caption,
                DataMemberInfo = typeof(bool),
            };
            logical.Data = data;
            Add(logical);
        }

        /// <summary>
        /// The AXDataObject constraint makes T a reference type, which is what allows null as the
        /// default for data.
        /// </summary>
        public void AddDataObject<T>(string name, string caption = null, T data = null, AXLookupInfoBase lookupInfo = null) where T : AXDataObject
        {
            var datalook = new AXLookUpControl(Form)
            {
                Name = name,
                Caption = caption,
                DataMemberInfo = typeof(T),
                LookupInfo = lookupInfo
            };
            datalook.Data = data;
            Add(datalook);
        }

        public void AddList(string name, System.Collections.IEnumerable list, string caption = null, object data = null)
        {
            // Items are copied one by one into the combo, so later changes to the source list are
            // not reflected. A null list throws when it is enumerated.
            var combo = new AXComboEdit(Form)
            {
                Name = name,
                Caption = caption,
            };
            foreach (var item in list)
            {
                combo.Items.Add(item);
            }
            combo.Data = data;
            Add(combo);
        }

        public void AddCheckedList(string name, System.Collections.IEnumerable list, string caption = null, object data = null, AXLookupInfoBase lookupInfo = null)
        {
            // The field's choices come from lookupInfo.
            var checkedEdit = new AXCheckedLookUpControl(Form)
            {
                Name = name,
                Caption = caption,
                LookupInfo = lookupInfo
            };
            checkedEdit.Data = data;
            Add(checkedEdit);
        }

        /// <summary>
        /// Returns default(T) both when no control has that name and when the stored Data is of
        /// another type. No conversion is done, so a field holding a decimal read as int yields 0.
        /// </summary>
        public T GetParameter<T>(string name)
        {
            var p = GetParameter(name);
            if (p is T)
                return (T)p;
            return default;
        }

        public object GetParameter(string name)
        {
            // Searches only the direct children of MainPane and returns the first control with a
            // matching Name. The explicit foreach cast throws InvalidCastException if a child is
            // not an AXControl.
            foreach (AXControl control in MainPane.Controls)
            {
                if (control.Name == name)
                {
                    return control.Data;
                }
            }
            return null;
        }
    }
}
