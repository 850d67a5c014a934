using System;
using System.Text.Json.Serialization;
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Data about one signature, serialized with System.Text.Json.
    /// </summary>
    public class AxSignatureMetadata
    {
        public enum VerifyTypeEnum
        {
            None,
            IdCard,
            Passport,
            DrivingLicense,
            Other
        }

        /// <summary>
        /// Private, so the serializer neither writes nor reads the position.
        /// </summary>
        private double? Latitude { get; set; }

        private double? Longitude { get; set; }
        /// <summary>
        /// Také GUID, identifikátor.
        /// </summary>
        public string Kod { get; set; }
        /// <summary>
        /// Jméno podepisujícího uživatel .. to z evidence osob pokud je třeba zadáno
        /// </summary>
        public string Name { get; set; }

        public VerifyTypeEnum DocumentType { get; set; }

        public string DocumentName { get; set; }
        /// <summary>
        /// hash verifikovaného čísla dokumentu (všechno lowercase - hash znaků)
        /// </summary>

        public string VerifiedDocumentNumberHash { get; set; }
        /// <summary>
        /// Nepoužívat - je zde pouze kvůli zachování kompatibility s dřívějším zápisem v metadatech pdf
        /// </summary>
        [JsonIgnore]
        public string VerifiedDocumentNumber { get; set; }

        /// <summary>
        /// Expected in UTC, as the name states.
        /// </summary>
        public DateTime DateTimeUTC { get; set; }

        public int Duration_ms { get; set; }

        public int Points_count { get; set; }
    }
}
