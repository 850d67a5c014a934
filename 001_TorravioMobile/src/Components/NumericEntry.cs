/*
 * An Entry that opens a numeric keyboard and selects its text when focused. On Return it writes
 * the typed text straight into the item of a DetailDataBaseViewModel binding context, converted to
 * the type of the property that Text is bound to. It then always gives up focus. If the binding
 * context is another type, there is no Text binding, or no matching member is found, no write
 * happens.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class NumericEntry : Entry
    {
        public NumericEntry()
        {
            Keyboard = Xamarin.Forms.Keyboard.Numeric;

            ReturnCommand = new Command(() => { ReturnCommandExecute(); });

            Focused += NumericEntry_Focused;
        }

        private void NumericEntry_Focused(object sender, FocusEventArgs e)
        {
            // int.MaxValue asks for a selection that reaches the end of the text, so new typing
            // replaces the old value.
            SelectionLength = int.MaxValue;
        }

        public string SearchView { get; set; }

        public void ReturnCommandExecute()
        {
            if (BindingContext is ViewModels.DetailDataBaseViewModel dbModel)
            {
                var xpClassInfo = Framework.SupervisorCore.GetMetadata(dbModel.DataType);
                var binding = this.GetBinding(TextProperty);
                if (binding != null)
                {
                    // The first path segment is dropped and the next one is looked up as the
                    // member name, e.g. path "Item.Quantity" finds the member "Quantity".
                    var member =
                        ((PersistentBase)dbModel.Item).ClassInfo.FindMember(binding.Path.Split('.').Skip(1).FirstOrDefault());
                    if (member != null)
                    {
                        try
                        {
                            // A nullable member converts to its underlying type, e.g. an int?
                            // member receives int 5 from text "5". Text that cannot be converted,
                            // such as "abc" for an int, throws; the exception is swallowed and the
                            // item is left unchanged.
                            member.SetValue(dbModel.Item, Convert.ChangeType(Text, Nullable.GetUnderlyingType(member.MemberType) ?? member.MemberType));
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Focus is dropped whether or not the value was written.
            Unfocus();
        }
    }
}
