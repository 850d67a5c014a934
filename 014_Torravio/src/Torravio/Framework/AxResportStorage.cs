/*
 * Resolves report names to cached Serializace entries of the report class, and serves their
 * layouts either as bytes or as AXReport instances built from them.
 */
using DevExpress.XtraReports.Services;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Torravio.Framework;
public class AxResportStorage : DevExpress.XtraReports.Native.IReportStorageTool, IReportProvider
{
    /// <summary>
    /// Finds report by its name.
    /// </summary>
    public Alvilia.Aplikace.Serializace FindItem(string name)
	{
		if (name == null)
		{
			return null;
		}
		// Normalizes the name before lookup: " - Faktura" becomes "Faktura" and then "Faktura#1",
		// while "Faktura#2" stays as it is. Find returns the first entry whose ReportUrl matches,
		// or null.
		if (name.StartsWith(" - ") && name.Length > 3)
		{
			name = name.Substring(3);
		}
		if(!name.Contains("#"))
		{
			name += "#1";
		}

		return this.Items.Find(x => x.ReportUrl == name);
    }
    public List<Alvilia.Aplikace.Serializace> Items
    {
        get
        {
			// Rebuilt on every access from CacheSerializaci, filtered to the report class and
			// sorted by ReportUrl.
			return Alvilia.Aplikace.Serializace.CacheSerializaci.Where(x => x.Trida == Alvilia.Aplikace.ChovaniAplikaceCore.tridaReportu).OrderBy(x => x.ReportUrl).ToList();
        }
    }

    #region IReportStorageTool Members
    public bool CanSetData(string url)
    {
        return true;
    }
    public byte[] GetData(string url)
    {
        Alvilia.Aplikace.Serializace a = this.FindItem(url);

        if (a != null)
        {
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            // Copies the XML stream into memory so the layout can be returned as a byte array.
            a.XmlSerialization.ToStream().CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
        else
        {
            return null;
        }
    }
    public bool IsValidUrl(string url)
    {
        return !String.IsNullOrEmpty(url);
    }

    public void SetData(XtraReport report, string url)
    {
    }

    public void SetData(XtraReport report, Stream stream)
    {
    }

    #endregion
    public XtraReport GetReport(string id, ReportProviderContext context)
    {
        var serializace = FindItem(id);
		// When no entry matches, serializace is null and the report is created without a layout.
		AXReport retVal = new AXReport(serializace, null);
        return retVal;
    }
}
