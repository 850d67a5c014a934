/*
 * Supplies the shared data and filter handling for report templates whose data comes from an XPO
 * collection of the type in TypDat. Init creates a temporary named filter and a filter set,
 * selects the temporary filter, and clears Data whenever the filters change. VemData fills
 * BaseData from objects passed in, and DejData prefers Data over BaseData. The derived
 * FormSestavaTyp1 classes build a fresh criteria-based collection only when both are null. When
 * exactly one object is loaded, the report variant name and the report filter come from that
 * object's data rules.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Bázová třída pro šablonu sestavy vytvořenou textovým editorem JSTabulkou.
    /// </summary>
    public abstract class FormSestavaTyp1Base : FormSestava, IAXNamedFiltersProvider, IAXFormProvider
    {
        #region MEMBERS

        /// <summary>
        /// Holds the records passed to VemData. It is set through the BaseData property so the
        /// controls refresh when it changes.
        /// </summary>
        private XPBaseCollection _BaseData;
        private AXNamedFilter _DocasnyFiltr;
        private AXNamedFilters _Filters;

        /// <summary>
        /// Vytvoří instanci datového zdroje šablony.
        /// </summary>
        /// <returns>Vrací instanci typu <see cref="XPBaseCollection"/>.</returns>
        public abstract XPBaseCollection VytvorDatovyZdroj();

        /// <summary>
        /// Typ datového zdroje.
        /// </summary>
        public virtual Type TypDat
        {
            get;
            set;
        }

        public override string DejVariantuSerializaceReportu()
        {
            // Only a single loaded object can pick an object-specific report name. With zero or
            // several objects, or when the rules give no usable name, the name falls back to the
            // local name of TypDat and then to the base.
            if (BaseData?.Count == 1)
            {
                AXDataRule obj = DataSpace.GetIAXObjectRules(TypDat);
                if (obj != null)
                {
                    foreach (AXDataObject dob in BaseData)
                    {
                        string v = obj.GetReportBaseName(dob);
                        // Null or whitespace names are ignored, so the fallbacks below apply.
                        if (v != null && !string.IsNullOrWhiteSpace(v))
                            return v;
                    }
                }
            }

            if (TypDat != null)
                return TypDat.GetLocalName();

            return base.DejVariantuSerializaceReportu();
        }

        public override Expression<Func<Serializace, bool>> FiltrSestav
        {
            get
            {
                // As in DejVariantuSerializaceReportu, an object-specific report filter is used
                // only when BaseData holds exactly one object and its rules implement IAXValidace.
                // The loop returns on its first pass.
                if (BaseData?.Count == 1)
                {
                    IAXValidace obj = DataSpace.GetIAXObjectRules(TypDat) as IAXValidace;
                    if (obj != null)
                    {
                        foreach (AXDataObject dob in BaseData)
                        {
                            return obj.GetReportFilter(dob);
                        }
                    }
                }

                return base.FiltrSestav;
            }
        }

        public virtual CriteriaOperator DejDocasnyFiltr()
        {
            return null;
        }

        #endregion MEMBERS

        #region PROPERTIES

        public AXNamedFilters Filters => _Filters;

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
        }

        [AXSerializable]
        public AXNamedFilter DocasnyFiltr
        {
            get
            {
                return _DocasnyFiltr;
            }
            set
            {
                _DocasnyFiltr = value;
            }
        }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        /// <summary>
        /// Konstruktor třídy.
        /// </summary>
        public FormSestavaTyp1Base(AXFormTask task = null)
            : base(task)
        {
        }

        #endregion CONSTRUCTORS

        #region METHODS

        protected XPBaseCollection BaseData
        {
            get
            {
                return _BaseData;
            }
            set
            {
                // Assigning the same reference again skips UpdateControls.
                if (_BaseData == value)
                {
                    return;
                }

                _BaseData = value;

                UpdateControls();
            }
        }

        protected override void Init()
        {
            base.Init();

            _DocasnyFiltr = new AXNamedFilter(this, "docasnyfiltr")
            {
                Caption = "Dočasný"
            };

            // The temporary filter starts with whatever DejDocasnyFiltr returns. In this class
            // that is null, and derived classes can override it.
            _DocasnyFiltr.SetFilter(DejDocasnyFiltr());

            _Filters = new AXNamedFilters(this, "filtrSestavy")
            {
                DataType = TypDat
            };

            // The temporary filter is added to the user filters and then selected, so it is the
            // active filter when the form opens.
            Filters.UserFilters.Filters.Add(DocasnyFiltr);

            CriteriaControl.SelectedNamedFilter = DocasnyFiltr;

            Filters.FilterChanged += Filters_FilterChanged;
        }

        private void Filters_FilterChanged(object sender, EventArgs e)
        {
            // Clearing Data makes DejData fall through to BaseData. When BaseData is also null,
            // the FormSestavaTyp1 classes rebuild the collection from the current criteria.
            Data = null;
        }

        /// <summary>
        /// Předání dat do sestavy.
        /// </summary>
        /// <param name="data"></param>
        public void VemData(IEnumerable data)
        {
            // A null argument leaves BaseData and the controls as they are.
            if (data != null)
            {
                BaseData = VytvorDatovyZdroj();

                // In a nested form, loading is turned off and objects are added to the collection
                // directly from the DatovyProstor session. Only objects whose DataType equals
                // TypDat exactly are taken.
                if (IsNested)
                {
                    BaseData.LoadingEnabled = false;

                    foreach (object dat in data)
                    {
                        IAXDataDescription datAdat = dat as IAXDataDescription;

                        if (datAdat != null && datAdat.DataType == TypDat)
                            BaseData.BaseAdd(datAdat.GetDataObject((Session)DatovyProstor));
                    }
                }
                else
                {
                    ArrayList klice = new ArrayList();
                    foreach (object dat in data)
                    {
                        IAXDataDescription datAdat = dat as IAXDataDescription;

                        // Outside a nested form, derived types are accepted too and only their
                        // keys are collected; the collection is then loaded by a query on the key
                        // property. Example: passed items with keys 5, 8 and 9 give the criteria
                        // KeyProperty In (5, 8, 9).
                        if (datAdat != null && TypDat.IsAssignableFrom(datAdat.DataType))
                            klice.Add(datAdat.Key);
                    }

                    {
                        string propName = DataSpace.Session.GetClassInfo(TypDat).KeyProperty.Name;
                        BaseData.Criteria = new InOperator(propName, klice);
                        BaseData.LoadingEnabled = true;
                    }
                }

                UpdateControls();
            }
        }

        public override AXSpace GetDefaultSpace()
        {
            return new DatovyProstor(TypDat, "tisk");
        }

        public override bool RozhodniOTiskuBezVyberu()
        {
            // Printing without a selection is allowed whenever DejData returns data; otherwise the
            // base decides.
            return DejData() != null || base.RozhodniOTiskuBezVyberu();
        }

        public override IList DejData()
        {
            // Data set elsewhere takes precedence over the collection built by VemData.
            if (Data != null)
                return Data;

            return BaseData;
        }

        #endregion METHODS
    }
}
