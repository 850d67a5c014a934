namespace Alvilia.Aplikace
{
    /// <summary>
    /// Email, vyjadřující subjekt a tělo emailu
    /// s informací, zda lze tělo zobrazit jako html
    /// </summary>
    public sealed class EmailovyObsah
    {
        /// <summary>
        /// Immutable holder of subject, body and whether the body may be shown as HTML.
        /// </summary>
        public EmailovyObsah(string predmet, string telo, bool teloJeHtml)
        {
            this.Predmet = predmet;
            this.Telo = telo;
            this.TeloJeHtml = teloJeHtml;
        }

        public string Predmet { get; }
        public string Telo { get; }
        public bool TeloJeHtml { get; }
    }
}
