/*
 * An order shown as a map dot, carrying the coordinates that route code turns into waypoints and
 * the fields it writes back, Poradi and PredpokladanyCasVykladky. Only SelectedOnMap and Nalozena
 * raise PropertyChanged. Every other property is a plain auto-property, so bound views get no
 * update when those change.
 */
using DevExpress.Utils;
using DevExpress.XtraMap;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Alvilia.Win
{
    [System.ComponentModel.DesignTimeVisible(true)]
    public class ObjednavkaNaMape : MapDot, INotifyPropertyChanged
    {
        private bool selectedOnMap;
        private bool vybrana;

        public int Oid { get; set; }
        public int Poradi { get; set; }
        public string ThisString { get; set; }

        public string Subjekt { get; set; }

        public string Telefon { get; set; }
        public string CisloEshop { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Vaha { get; set; }
        public double VahaCelkem { get; set; } // celkova vaha zakazky v kg


        public bool PovolenoVyskladnit { get; set; }

       

        public DateTime? PredpokladanyCasVykladky { get; set; }
        public bool VlastniPreprava { get; set; }
        public bool Expresni { get; set; }

        


        public Color Barva { get; set; }

        public int RozvozOid { get; set; }
        public string RozvozThisString { get; set; }
        public DateTime Datum { get; set; }
        public DateTime? Termin { get; set; }


        public string ProvozovnaAdresa { get; set; }

        public List<ProduktVaha> Produkty { get; set; }
        /// <summary>
        /// Setting the current value again returns early, so listeners are told only of real
        /// changes.
        /// </summary>
        public bool SelectedOnMap
        {
            get
            {
                return selectedOnMap;
            }
            set
            {
                if (selectedOnMap == value)
                {
                    return;
                }

                selectedOnMap = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("SelectedOnMap"));
            }
        }

        /// <summary>
        /// Nalozena is stored in the vybrana field and follows the same change-only notification.
        /// </summary>
        public bool Nalozena
        {
            get
            {
                return vybrana;
            }
            set
            {
                if (vybrana == value)
                {
                    return;
                }

                vybrana = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("Nalozena"));
            }
        }

        /// <summary>
        /// Passes the given sender through rather than this, so an override or caller can forward
        /// events on behalf of another object.
        /// </summary>
        internal virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
