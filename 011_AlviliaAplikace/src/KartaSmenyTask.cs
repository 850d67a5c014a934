using System;

namespace Alvilia.Aplikace;

/// <summary>
/// Úloha pro formulář pracovní směny.
/// </summary>
public class KartaSmenyTask : Uloha
{
	/// <summary>
	/// Konstruktor úlohy.
	/// </summary>
	public KartaSmenyTask()
	{
		// A fixed literal name, unlike cards whose name is derived from their record type.
		this.Name = "KartaSmenyTask";
		this.Caption = "Směna";
	}

	/// <inheritdoc />
	protected override Object GetFormInternal()
	{
		// The form receives this task, so the card is bound to it.
		return new KartaSmeny(this);
	}
}
