/*
 * Declares interfaces only, with no implementations or state. The document members move data as
 * Stream, byte[], path or url values and work with DatovyObjekt, Slozka, Soubor and VerzeSouboru.
 * The Iax interfaces form a small hierarchy built on IaxDataObject, which supplies only the int
 * Oid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public interface IAXDokumentyImplementace
    {
        void PrilozObrazekKDatovemuObjektu(DatovyObjekt datovyObjekt, object dataorpath);
        System.Threading.Tasks.Task PrehrajObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index, string cesta);
        void VymazObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index);
        /// <summary>
        /// Two overloads share this name. One takes a path and returns the Soubor. The other takes
        /// a Stream and a name and returns a plain Task. NahrejSouborDoSlozkyAsync below takes the
        /// same arguments as the second overload but returns the VerzeSouboru.
        /// </summary>
        System.Threading.Tasks.Task<Soubor> NahrejSouborDoSlozky(string cesta, Slozka guidSlozka);
        System.Threading.Tasks.Task NahrejSouborDoSlozky(Stream data, string nazev, Slozka slozka);
        System.Threading.Tasks.Task<VerzeSouboru> NahrejSouborDoSlozkyAsync(Stream data, string nazev, Slozka slozka);
        System.Threading.Tasks.Task<VerzeSouboru> NahrejSouborDoSlozkyBezPrepisovaniAsync(Stream data, string nazev, Slozka slozka);
        /// <summary>
        /// This overload adds a Guid parameter to the one above. Callers choose between the two by
        /// argument count.
        /// </summary>
        System.Threading.Tasks.Task<VerzeSouboru> NahrejSouborDoSlozkyBezPrepisovaniAsync(Stream data, string nazev, Slozka slozka, Guid fileGuid);
        System.Threading.Tasks.Task<Stream> StahniDokument(VerzeSouboru verzeSouboru);
        bool MaUzivatelPristupKDokumentum { get; }
        System.Threading.Tasks.Task PrehrejSoubor(Soubor soubor, string url);
    }

    public interface IAXDokumentyProviderCore
    {
        /// <summary>
        /// This property has the same signature as in IAXDokumentyImplementace, but the two
        /// interfaces are unrelated. One public property in a class that implements both satisfies
        /// both interfaces.
        /// </summary>
        bool MaUzivatelPristupKDokumentum { get; }
        Stream StahniSouborBase(string url);
        System.Threading.Tasks.Task<Stream> StahniSouborAsync(string url);
        string NahrejSouborBase(Guid guid, string nazev, Stream stream);
        void VymazSouborBase(string url);
    }

    public interface IAXOutlookHelper
    {
        List<AXValue> GetFolders(OutlookSchemaSynchronizace schema);
        string DejIdAplikace();
        void SynchronizujPostu();
        void SynchronizujKalendar();
        void SynchronizujAktivitu(Aktivita a);
    }

    public interface IAXPopisObjektuProvider
    {
        /// <summary>
        /// nazevPopisu defaults to null. C# copies an optional parameter's default into each call
        /// site, so changing it here reaches callers only when they are recompiled.
        /// </summary>
        string DejPopisObjektu(TypPopisuObjektuEnum popis, object data, string nazevPopisu = null);
        string DejPopisObjektuPodleVzorce(DefinicePopisuObjektu vzorec, DatovyObjekt data);
    }

    public interface IAXValidace
    {
        void NastavKlicoveSlova(object data, List<object> slova);
        IEnumerable<Type> DejValidacniLogiky();
        /// <summary>
        /// This returns an expression tree rather than a delegate, so a LINQ provider can translate
        /// the condition. A caller that needs a plain predicate must call Compile.
        /// </summary>
        Expression<Func<Serializace, bool>> GetReportFilter(AXDataObject data);
        /// <summary>
        /// Every implementation must assign hlaska before returning, whether it returns true or
        /// false.
        /// </summary>
        bool LzeVytisknout(object data, out string hlaska);
    }

    public interface IAxExcelDataProvider
    {
        byte[] GetExcelData();
        void SetExcelData(byte[] bytes);
    }

    public interface IBlokovaneCislo : IAXPersistentObject, IAXLoadable
    {
        BlokovaneCisloDokladu BlokovaneCislo { get; set; }
        /// <summary>
        /// vTransakci defaults to false. When a call goes through this interface, the default comes
        /// from this declaration, not from the implementing class.
        /// </summary>
        void OdblokujCislo(bool vTransakci = false);
        RadaDokladu Rada { get; set; }
        long Cislo { get; set; }
        string ThisString { get; set; }
    }

    public interface IaxCodeNameDataObject : IaxDataObject
    {
        string Code { get; set; }
        string Name { get; set; }
    }

    /// <summary>
    /// Listing IaxDataObject again adds nothing, because IaxCodeNameDataObject already inherits it.
    /// The interface still exposes Oid, Code, Name and SystemType.
    /// </summary>
    public interface IaxDataInfo : IaxCodeNameDataObject, IaxDataObject
    {
        Type SystemType { get; set; }
    }

    /// <summary>
    /// Start, End and Last are long values, and the interface sets no relation between them.
    /// </summary>
    public interface IaxDataNumberSerie : IaxCodeNameDataObject, IaxDataObject
    {
        IaxDataInfo DataType { get; set; }
        long Start { get; set; }
        long End { get; set; }
        long Last { get; set; }
    }

    public interface IaxDataObject
    {
        int Oid { get; set; }
    }

    public interface IaxRole : IaxCodeNameDataObject, IaxDataObject
    {
        bool IsAdmin { get; set; }
        bool IsSystem { get; set; }
        bool Accountant { get; set; }
        bool Wages { get; set; }
        bool SensitiveData { get; set; }
        bool BatchEditing { get; set; }
    }

    /// <summary>
    /// Unlike the other Iax interfaces, this one does not extend IaxDataObject, so it has no Oid.
    /// </summary>
    public interface IaxRoleDataRule
    {
        IaxDataInfo DataInfo { get; set; }
        string Criteria { get; set; }
        RightEnum Right { get; set; }
        IaxDataNumberSerie NumberSerie { get; set; }
    }

    /// <summary>
    /// This declares its own Name instead of extending IaxCodeNameDataObject, so it has Oid and
    /// Name but no Code.
    /// </summary>
    public interface IaxUser : IaxDataObject
    {
        string Name { get; set; }
    }
}
