namespace Alvilia.ZalriVel.DotykovyTerminal.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Alvilia.ZalriVel.DotykovyTerminal.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap add_column_96 {
            get {
                object obj = ResourceManager.GetObject("add-column-96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Apply {
            get {
                object obj = ResourceManager.GetObject("Apply", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bank_cards_64 {
            get {
                object obj = ResourceManager.GetObject("bank-cards-64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap car_4_96 {
            get {
                object obj = ResourceManager.GetObject("car-4-96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cash_receiving_96 {
            get {
                object obj = ResourceManager.GetObject("cash-receiving-96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap change_user_128 {
            get {
                object obj = ResourceManager.GetObject("change-user-128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage ClosePreview {
            get {
                object obj = ResourceManager.GetObject("ClosePreview", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cnc_machine_128 {
            get {
                object obj = ResourceManager.GetObject("cnc-machine-128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage ConditionalFormattinsIconSetSymbolsCircled3 {
            get {
                object obj = ResourceManager.GetObject("ConditionalFormattinsIconSetSymbolsCircled3", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap conference_64 {
            get {
                object obj = ResourceManager.GetObject("conference-64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage DefineName {
            get {
                object obj = ResourceManager.GetObject("DefineName", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Edit {
            get {
                object obj = ResourceManager.GetObject("Edit", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_3_64 {
            get {
                object obj = ResourceManager.GetObject("edit-3-64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage EmployeeWelcome {
            get {
                object obj = ResourceManager.GetObject("EmployeeWelcome", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage enter_arrow {
            get {
                object obj = ResourceManager.GetObject("enter-arrow", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Error {
            get {
                object obj = ResourceManager.GetObject("Error", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage FormatNumberDecimal {
            get {
                object obj = ResourceManager.GetObject("FormatNumberDecimal", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage FormatNumberPercent {
            get {
                object obj = ResourceManager.GetObject("FormatNumberPercent", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage FunctionSum {
            get {
                object obj = ResourceManager.GetObject("FunctionSum", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage generic_dark {
            get {
                object obj = ResourceManager.GetObject("generic-dark", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap invoice_128 {
            get {
                object obj = ResourceManager.GetObject("invoice-128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage lock_2 {
            get {
                object obj = ResourceManager.GetObject("lock-2", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage PageDown {
            get {
                object obj = ResourceManager.GetObject("PageDown", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage PageNext {
            get {
                object obj = ResourceManager.GetObject("PageNext", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage PagePreview {
            get {
                object obj = ResourceManager.GetObject("PagePreview", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage PageUp {
            get {
                object obj = ResourceManager.GetObject("PageUp", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage People {
            get {
                object obj = ResourceManager.GetObject("People", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap plus_4_64 {
            get {
                object obj = ResourceManager.GetObject("plus-4-64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap settings_5_64 {
            get {
                object obj = ResourceManager.GetObject("settings-5-64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Symbols3_1 {
            get {
                object obj = ResourceManager.GetObject("Symbols3_1", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Symbols3_2 {
            get {
                object obj = ResourceManager.GetObject("Symbols3_2", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage Symbols3_3 {
            get {
                object obj = ResourceManager.GetObject("Symbols3_3", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap workers_128 {
            get {
                object obj = ResourceManager.GetObject("workers-128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap workers_64 {
            get {
                object obj = ResourceManager.GetObject("workers-64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
