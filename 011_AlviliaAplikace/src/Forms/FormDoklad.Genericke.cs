/*
 * Typed form wrappers: each one returns the base form's document cast to the concrete type T and
 * reports typeof(T) as its data type through GetDataTypeBase. FormZakazka also reports its data
 * name as "DataSource".
 */
using Torravio.Framework;
using DevExpress.XtraEditors;
using System;
using System.Runtime.CompilerServices;
using XtraUserControl = System.Windows.Forms.UserControl;

namespace Alvilia.Aplikace.Forms
{
    public class FormDoklad<T> : FormDoklad where T : Doklad
    {
        public FormDoklad(AXFormTask task = null) : base(task)
        {
        }

        public new T Doklad
        {
            get
            {
                // The as-cast gives null instead of throwing when the base document is missing or
                // is not a T.
                return base.Doklad as T;
            }
        }

        protected override Type GetDataTypeBase()
        {
            return typeof(T);
        }

        protected override void Init()
        {
            base.Init();
        }
    }


    public class FormZakazka<T> : FormDoklad where T : Zakazka
    {

        public override string DataName
        {
            get
            {
                return "DataSource";
            }
        }
        // Methods
        public FormZakazka(AXFormTask task = null) : base(task)
        {
        }

        public new T Doklad
        {
            get
            {
                // The as-cast gives null when the base document is not a T.
                return base.Doklad as T;
            }
        }

        protected override Type GetDataTypeBase()
        {
            return typeof(T);
        }

        protected override void Init()
        {
            base.Init();
        }
    }

}
