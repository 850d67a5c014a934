using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Standardní šablona pro sestavy vytvářenou textovým editorem JSTabulkou.
    /// </summary>
    public class FormSestavaTyp1<T> : FormSestavaTyp1Base where T : DatovyObjekt
    {
        #region KONSTRUKTORY

        /// <summary>
        /// Vytvoří šablonu sestavy pro datový typ T.
        /// </summary>
        public FormSestavaTyp1() : base(null)
        {
            // TypDat is set here rather than passed to the base constructor, so anything the base
            // constructor does runs before TypDat is known.
            TypDat = typeof(T);
        }

        #endregion KONSTRUKTORY

        #region METODY

        /// <summary>
        /// Vytvoří instanci datového zdroje šablony.
        /// </summary>
        /// <returns>Vrací instanci typu <see cref="XPBaseCollection"/>.</returns>
        public override XPBaseCollection VytvorDatovyZdroj()
        {
            // Loading is disabled so that criteria can be assigned before any query runs; DejData
            // and a top-level VemData turn loading back on after setting them.
            return new XPCollection<T>((Session)DataSpace) { LoadingEnabled = false };
        }

        /// <summary>
        /// Vrátí data vybraná v šabloně výpisu.
        /// </summary>
        /// <returns>Vrací <see cref="XPCollection{T}"/>.</returns>
        public override IList DejData()
        {
            // Data already supplied to the form, through Data or VemData, takes precedence; the
            // query below runs only when neither is set.
            var data = base.DejData();
            if (data != null)
            {
                return data;
            }

            var baseData = (XPCollection<T>)VytvorDatovyZdroj();
            var criteria = DejCriteria();

            // object.Equals is used here because CriteriaOperator overloads the equality
            // operators, so a plain == null check would build a criteria expression instead of
            // testing the reference.
            if (!object.Equals(criteria, null))
            {
                // Without criteria the collection keeps no filter and loads every object of type
                // T.
                baseData.Criteria = criteria.ConverSyntax((Session)DataSpace);
            }

            // Loading has to be switched on before Load, because the collection was created with
            // loading disabled.
            baseData.LoadingEnabled = true;
            baseData.Load();

            PoNacteniDat(baseData);

            return baseData;
        }

        /// <summary>
        /// Událost vyvolaná po načtení datového zdrje.
        /// </summary>
        /// <param name="data">Načtený datový zdroj.</param>
        public virtual void PoNacteniDat(XPCollection<T> data)
        {
        }

        #endregion METODY
    }

    /// <summary>
    /// Standardní šablona pro sestavy vytvářenou textovým editorem JSTabulkou.
    /// </summary>
    public class FormSestavaTyp1 : FormSestavaTyp1Base
    {
        #region KONSTRUKTORY

        /// <summary>
        /// Vytvoří šablonu sestavy pro datový typ T.
        /// </summary>
        public FormSestavaTyp1(Type typDat) : base(null)
        {
            // The type arrives at runtime, so this form works for data types that are chosen
            // dynamically rather than fixed by a generic argument.
            TypDat = typDat;
        }

        #endregion KONSTRUKTORY

        #region METODY

        /// <summary>
        /// Vytvoří instanci datového zdroje šablony.
        /// </summary>
        /// <returns>Vrací instanci typu <see cref="XPBaseCollection"/>.</returns>
        public override XPBaseCollection VytvorDatovyZdroj()
        {
            return new XPCollection((Session)DataSpace, TypDat);
        }

        /// <summary>
        /// Vrátí data vybraná v šabloně výpisu.
        /// </summary>
        /// <returns>Vrací <see cref="XPCollection{T}"/>.</returns>
        public override IList DejData()
        {
            var data = base.DejData();
            if (data != null)
            {
                return data;
            }

            var baseData = (XPCollection)VytvorDatovyZdroj();
            var criteria = DejCriteria();
            // Like the generic variant, this one checks the criteria for null before
            // calling ConverSyntax on them.
            if (!object.Equals(criteria, null))
            {
                baseData.Criteria = criteria.ConverSyntax((Session)DataSpace);
            }
            baseData.Load();

            PoNacteniDat(baseData);

            return baseData;
        }

        /// <summary>
        /// Událost vyvolaná po načtení datového zdrje.
        /// </summary>
        /// <param name="data">Načtený datový zdroj.</param>
        public virtual void PoNacteniDat(XPCollection data)
        {
        }

        /// <summary>
        /// When a single record is being printed, its data behaviour can pick a specific report
        /// layout; in every other case the base selection applies.
        /// </summary>
        public override Serializace DejVychoziSestavu(string nazev = null)
        {
            if (nazev == null)
            {
                ChovaniDatVAplikaci c = ChovaniAplikace.DejChovaniDatVAplikaci(TypDat);
                if (c != null)
                {
                    // DejData may run the full query here, which happens just to count the
                    // records.
                    IList l = DejData();
                    if (l.Count == 1)
                    {
                        IAXDataDescription d = l[0] as IAXDataDescription;
                        if (d != null)
                        {
                            // The behaviour's choice is tried first, and the object rules' full
                            // report name is used only as a fallback.
                            string n = c.DejVychoziSestavu(d, nazev);
                            if (n == null)
                            {
                                AXDataObject dos = d as AXDataObject;
                                if (dos != null)
                                {
                                    n = DataSpace.GetIAXObjectRules(TypDat)?.GetReportFullName(dos);
                                }
                            }

                            if (n != null)
                            {
                                // If the chosen name matches no loaded report, the code falls
                                // through to the base default instead of failing.
                                Serializace s = Sestavy.FirstOrDefault(x => x.Nazev == n);
                                if (s != null)
                                    return s;
                            }
                        }
                    }
                }
            }

            return base.DejVychoziSestavu(nazev);
        }

        #endregion METODY
    }
}
