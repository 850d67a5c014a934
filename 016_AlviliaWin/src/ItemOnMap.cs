using DevExpress.XtraMap;
using System;

namespace Alvilia.Win
{
   /// <summary>
   /// One map point. Longitude and Latitude are whole numbers here, so any fractional degrees are
   /// lost.
   /// </summary>
   public  class ItemOnMap
    {
        public int Oid { get; set; }
        public int Longitude { get; set; }
        public int Latitude { get; set; }
        public int? RozpisOid { get; set; }
        public double Vaha { get; set; }
        public string Popis { get; set; }
        public DateTime? Termin { get; set; }
        
        public bool Priorita { get; set; }
        public bool VlastniDoprava { get; set; }
    }
}
