/*
 * A persistent address with street, two house numbers, postcode, city and country, each written
 * through SetPropertyValue so that the session tracks changes. A nested FieldsClass exposes these
 * properties as criteria operands, and DejKratkyPopis renders a one-line summary.
 */
namespace Alvilia.Aplikace
{
    using Torravio.Framework;
    using DevExpress.Data.Filtering;
	using DevExpress.Xpo;


    [DataInfo("Adresa dokladu")]
    public class xxxAdresaDokladu : DatovyObjekt
    {
        public xxxAdresaDokladu(DevExpress.Xpo.Session session)
            : base(session)
        {
        }


        /// <summary>
        /// Created on first access and then shared by every caller.
        /// </summary>
        static FieldsClass _Fields;
        public new static FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }

        /// <summary>
        /// Each property returns a new OperandProperty. GetNestedName prefixes the path given to
        /// the string constructor, so criteria can reach an address through a reference.
        /// </summary>
        public new class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }


			public OperandProperty Ulice { get { return new OperandProperty(GetNestedName("Ulice")); } }
			public OperandProperty CisloPopisne { get { return new OperandProperty(GetNestedName("CisloPopisne")); } }
			public OperandProperty CisloOrientacni { get { return new OperandProperty(GetNestedName("CisloOrientacni")); } }
			public OperandProperty PSC { get { return new OperandProperty(GetNestedName("PSC")); } }
			public OperandProperty Obec { get { return new OperandProperty(GetNestedName("Obec")); } }
			public OperandProperty Zeme { get { return new OperandProperty(GetNestedName("Zeme")); } }

		}


		string _Zeme;

		string _Obec;

		string _PSC;

		string _CisloOrientacni;

		string _CisloPopisne;

		string _Ulice;

		[AXBindable("Období do")]
		public string Ulice
		{
			get { return _Ulice; }
			set { SetPropertyValue<string>("Ulice", ref _Ulice, value); }
		}

		public string CisloPopisne
		{
			get { return _CisloPopisne; }
			set { SetPropertyValue<string>("CisloPopisne", ref _CisloPopisne, value); }
		}

		public string CisloOrientacni
		{
			get { return _CisloOrientacni; }
			set { SetPropertyValue<string>("CisloOrientacni", ref _CisloOrientacni, value); }
		}

		public string PSC
		{
			get { return _PSC; }
			set { SetPropertyValue<string>("PSC", ref _PSC, value); }
		}

		public string Obec
		{
			get { return _Obec; }
			set { SetPropertyValue<string>("Obec", ref _Obec, value); }
		}

		public string Zeme
		{
			get { return _Zeme; }
			set { SetPropertyValue<string>("Zeme", ref _Zeme, value); }
		}

		
		#region Metody

		/// <summary>
		/// Uses only street, descriptive number and city, e.g. "Hlavní 12,Brno". Null parts are
		/// written as empty text, so an empty address gives " ,".
		/// </summary>
		public override string DejKratkyPopis()
		{
			return string.Format("{0} {1},{2}", Ulice, CisloPopisne, Obec);
		}

		#endregion

	}
}
