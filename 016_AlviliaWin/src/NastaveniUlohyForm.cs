using DevExpress.XtraEditors;

namespace Alvilia.Win
{
    /// <summary>
    /// The customization form a task container registers for its layout (GetCustomizationForm,
    /// RegisterUserCustomizationForm); the layout creates and fills it.
    /// </summary>
    public class NastaveniUlohyForm : XtraForm
    {
        public NastaveniUlohyForm()
        {
            Text = "Nastavení úlohy";
        }
    }
}
