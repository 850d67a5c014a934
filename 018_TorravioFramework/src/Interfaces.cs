/*
 * Declares contracts for class-metadata access, parent links in data trees, field-name binding,
 * filter typing, form callbacks, async completion and cancellation listeners, and text for
 * checked-lookup values.
 */
using System;
using Torravio.Framework.Application;

namespace Torravio.Framework
{
    public interface IAXClassInfoProvider
    {
        AXMetadata AXClassInfo { get; }
    }

    public interface IAXDataTree
    {
        void SetParent(IAXDataDescription parent);
        IAXDataDescription GetParent();
    }

    /// <summary>
    /// Extends IAXClassInfoProvider, so an implementer supplies the class metadata alongside the
    /// settable field name.
    /// </summary>
    public interface IAXFieldNameProvider : IAXClassInfoProvider
    {
        string FieldName { get; set; }
    }

    public interface IAXFilterInfoProvider
    {
        Type FilterType { get; }
    }

    public interface IAXInteractive
    {
        AXForm Form { get; }
        void CallBack(object sender, AXInteractionEventArgs e);
    }

    public interface IAXaSyncProgressListener
    {
        void OnAsyncOperationCompleted(bool canceled);
        bool IsCancelAsynOperationPending { get; set; }
    }

    public interface ICheckedLookupInfo
    {
        string GetValueString(object data, string propertyName);
    }
}
