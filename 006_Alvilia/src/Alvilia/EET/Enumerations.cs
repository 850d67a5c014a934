/*
 * Declares three enums; only PrvniZaslaniEnum sets explicit values, with Prvni as 1 and Opakovane
 * as 0.
 */
namespace Alvilia.EET
{
   public enum RezimEnum
   {
      Standardni,
      Zjednoduseny
   }

   public enum PrvniZaslaniEnum
   {
      Prvni = 1,
      Opakovane = 0
   }

   public enum OvereniEnum
   {
      Produkcni,
      Overovaci
   }
}
