/*
 * Declares a task whose constructor only sets its displayed caption.
 */
namespace Alvilia.Win;

public class DochazkovyTerminal5Task : Aplikace.Uloha
{
    public DochazkovyTerminal5Task()
    {
        this.Caption = "Docházkový terminál 2";

    }
}
