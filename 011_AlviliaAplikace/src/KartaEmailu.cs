/*
 * Task that opens the activity detail form for e-mail messages, passing itself as the form's task.
 */
namespace Alvilia.Aplikace;

public class KartaEmailu : Uloha
{
    public KartaEmailu()
    {
        Name = "KartaEmailu";
        Caption = "E-mailová zpráva";
    }

	protected override object GetFormInternal()
	{
        return new KartaAktivityForm<EmailovaZprava>(this);
    }
}
