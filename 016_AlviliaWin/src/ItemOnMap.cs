using DevExpress.XtraMap;
using System;

namespace Alvilia.Win
{
   /// <summary>
   /// One map point, its Longitude and Latitude in degrees.
   /// </summary>
   public  class ItemOnMap
    {
        public int Oid { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public int? RozpisOid { get; set; }
        public double Vaha { get; set; }
        public string Popis { get; set; }
        public DateTime? Termin { get; set; }
        
        public bool Priorita { get; set; }
        public bool VlastniDoprava { get; set; }
    }
}
