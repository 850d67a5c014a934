/*
 * A task for bulk billing of loans. It sets only a caption, and each call creates a new billing
 * form with a null task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class UlohaHromadneVyuctovaniZapujcek : Uloha
    {
        public UlohaHromadneVyuctovaniZapujcek()
        {
            Caption = "Hromadné vyúčtování zápůjček ";
        }
        protected override object GetFormInternal()
        {
            return new FormHromadneVyuctovaniZapujcek(null);
        }


    }
}
