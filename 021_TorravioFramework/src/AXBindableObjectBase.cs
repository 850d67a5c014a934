/*
 * Gives bindable objects reflection-based property access by name and a single change-notification
 * path. Both setter paths raise ObjectChanged with the new and old value and then call the
 * overridable AfterPropertyChanged hook. One path sets a property by reflection through
 * SetValue(object, name); the other writes a backing field through SetValue<T>(value, ref store).
 * GetValue and the reflection SetValue look up public properties by name on the runtime type, so
 * an unknown name yields null or is ignored. Exceptions are caught and passed to
 * SupervisorCore.ShowException instead of reaching the caller.
 */
using System;
using System.Collections.Concurrent;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.Linq.Expressions;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Data.SqlClient;
using Npgsql;
using DevExpress.Xpo.Metadata;
using System.Reflection;
using System.Data;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Torravio.Framework
{
    public class AXBindableObjectBase : IAXBindableObject, IAXValueProvider
    {
        public event IAXObjectChangedHandler ObjectChanged;

        /// <summary>
        /// Re-sets a property to its current value so that ObjectChanged and AfterPropertyChanged
        /// fire without changing anything. A read-only property still raises the event, because
        /// SetValue only skips the write.
        /// </summary>
        public void TriggerPropertyChanged(string propertyName)
        {
            SetValue(GetValue(propertyName), propertyName);
        }

        /// <summary>
        /// Returns default(T) both for an unknown property and for a value of another type; for
        /// example, an int property read as GetValue&lt;string&gt;() gives null.
        /// </summary>
        public T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) return default(T);
            object val = GetValue(propertyName);
            return val is T t ? t : default(T);
        }

        public object GetValue([CallerMemberName] string propertyName = null)
        {
            try
            {
                if (propertyName == null) return null;
                // An AmbiguousMatchException from GetProperty, such as for a property hidden with
                // new, lands in the catch below and yields null.
                return GetType().GetProperty(propertyName)?.GetValue(this);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
                return null;
            }
        }

        public void SetValue(object value, [CallerMemberName] string? propertyName = null)
        {
            try
            {
                if (propertyName == null)
                    return;
                PropertyInfo? info = this.GetType().GetProperty(propertyName);
                if (info == null)
                    return;

                // The old value is read before conversion and writing, so the event reports the
                // state before the change.
                object oldValue = GetValue(propertyName);

                // Converts only when the value is not assignable and its type differs from the
                // property type after removing Nullable; null is passed through unconverted.
                if (info.PropertyType?.ToBaseTypeIfNullable() != value?.GetType().ToBaseTypeIfNullable() && value != null && !info.PropertyType.IsInstanceOfType(value))
                {
                    // For example, a long 5 assigned to an int property differs in type and is not
                    // an int instance, so it becomes int 5. A value that cannot be converted
                    // throws, is caught, and no event is raised.
                    value = Convert.ChangeType(value, info.PropertyType.ToBaseTypeIfNullable());
                }

                if (info.CanWrite)
                    GetType().GetProperty(propertyName)?.SetValue(this, value);
                // Raised even when the property is read-only or the value equals the old one;
                // there is no equality check.
                ObjectChanged?.Invoke(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, propertyName, value, oldValue));
                AfterPropertyChanged(propertyName);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }
        /// <summary>
        /// Writes the caller's backing field directly, with no conversion and no equality check,
        /// and then notifies in the same way as the reflection setter.
        /// </summary>
        public void SetValue<T>(T value, ref T store, [CallerMemberName] string? propertyName = null)
        {
            try
            {
                if (propertyName == null)
                    return;
                T oldValue = store;
                store = value;
                ObjectChanged?.Invoke(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, propertyName, value, oldValue));
                AfterPropertyChanged(propertyName);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Runs after every ObjectChanged handler has returned; subclasses override it for
        /// follow-up work.
        /// </summary>
        public virtual void AfterPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        /// The interface takes the name first, so the arguments are swapped when forwarding.
        /// </summary>
        void IAXBindableObject.SetValue(string propertyName, object value)
        {
            SetValue(value, propertyName);
        }
    }
}
