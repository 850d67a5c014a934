/*
 * Holds the data shapes and one input tweak for a reservation scheduler. Reservation describes one
 * booked item with a compact date-range label, and CapacityDelta records a per-resource change of
 * capacity on a given date. StrojResource forms a tree of series, products and categories, where a
 * node without an explicit capacity takes the sum of its children's capacities.
 * CustomMouseHandlerService wraps the scheduler's mouse service so that, in a resource-grouped
 * timeline, the wheel pages through resources instead of scrolling.
 */
using Torravio.Framework;
using Torravio.Win;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraScheduler;
using Alvilia.Aplikace;
using Alvilia.Win.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using XTimeScale = DevExpress.XtraScheduler.TimeScale;

#pragma warning disable SCHEDULER003

namespace Alvilia.Win;

public partial class RezervaceConrol : XtraUserControl, IAXCustomGrid
{
}

public class Reservation
{
	public Guid ResourceId { get; set; }

	public DateTime? Start2 { get; set; }

	public DateTime Start { get; set; }

	public DateTime End { get; set; }

	public DateTime? End2 { get; set; }

	public double Value { get; set; }

	public int LabelId { get; set; }

	public int DocumentId { get; set; }

	public string DocumentName { get; set; }

	public string Subject { get; set; }

	public string Description { get; set; }

	public string Transport { get; set; }

	public string Location { get; set; }

	public DateTime FromDate { get; set; }

	public Color Color { get; set; }

	public string LabelName { get; set; }

	public string SerialNumber { get; set; }

	public int SerialId { get; set; }

	public RezervationTypEnum Plan { get; set; }

	/// <summary>
	/// Builds the shortest label for the range by dropping the repeated month and year, so start
	/// day 3 and end day 12 of the same month give "3.-12.M.yyyy".
	/// </summary>
	public string Interval
	{
		get
		{
			if (End2.HasValue)
			{
				DateTime valueOrDefault = End2.Value;
				// Start2 takes precedence over Start, and only End2 is read here, never End.
				DateTime dateTime = Start2 ?? Start;
				if (dateTime.Date == valueOrDefault.Date)
				{
					return $"{dateTime:d.M.yyyy}";
				}
				if (dateTime.Year == valueOrDefault.Year && dateTime.Month == valueOrDefault.Month)
				{
					return $"{dateTime:d.}-{valueOrDefault:d.M.yyyy}";
				}
				if (dateTime.Year == valueOrDefault.Year)
				{
					return $"{dateTime:d.MM.}-{valueOrDefault:d.M.yyyy}";
				}
				return $"{dateTime:d.M.yyyy}-{valueOrDefault:d.M.yyyy}";
			}
			// Without End2 only the start date is shown.
			return $"{Start2 ?? Start:d.M.yyyy}";
		}
	}

	/// <summary>
	/// The n0 format prints the value with group separators and no decimals, followed by the
	/// transport text.
	/// </summary>
	public string ValueTransport => $"{Value:n0} {Transport}";

	public Reservation()
	{
	}
}

public class CapacityDelta
{
	public Guid ResourceId { get; set; }

	public DateTime Date { get; set; }

	public double Delta { get; set; }
}

public class StrojResource
{
	public enum StrojResourceType
	{
		Serie,
		Produkt,
		Kategorie
	}

	/// <summary>
	/// A null value means the capacity has not been set or computed yet.
	/// </summary>
	private double? capacity;

	public List<StrojResource> Children = new List<StrojResource>();

	public StrojResource Parent { get; set; }

	public Guid? ParentId { get; set; }

	/// <summary>
	/// Read from the Parent reference rather than ParentId, and Guid.Empty for a root node.
	/// </summary>
	public Guid Pid
	{
		get
		{
			if (Parent == null)
			{
				return Guid.Empty;
			}
			return Parent.Id;
		}
	}

	public double Capacity
	{
		get
		{
			if (!capacity.HasValue)
			{
				// Computed once and cached, so children added afterwards are not counted; a leaf
				// gets 0 through DefaultIfEmpty, and children of 2 and 3 give 5.
				capacity = Children.Select((StrojResource x) => x.Capacity).DefaultIfEmpty().Sum();
			}
			return capacity.Value;
		}
		set
		{
			capacity = value;
		}
	}

	public StrojResourceType TypStroje { get; set; }

	/// <summary>
	/// Maps the node kind to its data entity type, and null for any value outside the three kinds.
	/// </summary>
	public Type TypDat
	{
		get
		{
			switch (TypStroje)
			{
			case StrojResourceType.Serie:
				return typeof(Serie);
			case StrojResourceType.Produkt:
				return typeof(Produkt);
			case StrojResourceType.Kategorie:
				return typeof(KategorieProduktu);
			default:
				return null;
			}
		}
	}

	public Guid Id { get; set; }

	public int Oid { get; set; }

	public string ProduktKod { get; set; }

	public string ProduktNazev { get; set; }

	public string SerieCislo { get; set; }

	public string ThisString
	{
		get
		{
			// The serial number suffix is added only when it is not blank.
			if (!string.IsNullOrWhiteSpace(SerieCislo))
			{
				return $"{ProduktKod} {ProduktNazev} s.č. {SerieCislo}";
			}
			return ProduktKod + " " + ProduktNazev;
		}
	}
}

public class CustomMouseHandlerService : DevExpress.Services.MouseHandlerServiceWrapper
{
	private IServiceProvider provider;

	public CustomMouseHandlerService(IServiceProvider provider, DevExpress.Services.IMouseHandlerService service)
		: base(service)
	{
		this.provider = provider;
	}

	public override void OnMouseWheel(DevExpress.Portable.Input.PortableMouseEventArgs e)
	{
		// The provider is expected to be the scheduler control itself.
		SchedulerControl schedulerControl = provider as SchedulerControl;
		if (schedulerControl.ActiveView is TimelineView && schedulerControl.GroupType == SchedulerGroupType.Resource)
		{
			// A positive delta (wheel up) moves to the previous resources and a negative one to
			// the next, while any other view or grouping keeps the default wheel behaviour.
			if (e.Delta > 0)
			{
				schedulerControl.Services.ResourceNavigation.NavigateBackward();
			}
			else
			{
				schedulerControl.Services.ResourceNavigation.NavigateForward();
			}
		}
		else
		{
			base.OnMouseWheel(e);
		}
	}
}
