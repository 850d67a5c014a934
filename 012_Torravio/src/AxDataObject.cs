using System;
using System.Dynamic;
using Torravio.Framework;
using Torravio.Model;

/// <summary>
/// Zajišťuje podporu společného chování u objektu <i>AxDataObject</i>.
/// </summary>
public interface IAxDataObject : IAxDataObjectBase
{


    /// <summary>
    /// Textová reprezentace datového objektu vhodná pro uživatelské zobrazení.
    /// </summary>
    string ThisString { get; set; }

    /// <summary>
    /// Jednoznačný celosvětový identifikátor objektu v databázi. Je to alternativa <see cref="IAxDataObjectBase.Oid"/>.
    /// </summary>
    Guid? Goid { get; set; }

}

/// <summary>
/// Flag and check used for post-processing an object.
/// </summary>
public interface IAxPostProcess
{
    bool PostProcess { get; set; }

    bool CanPostProcess();
}
