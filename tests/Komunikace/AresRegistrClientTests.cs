/*
 * Runs the ARES register client against a local listener that answers every request with one fixed
 * status and JSON body and records the requests. The first test checks that a subject's JSON maps
 * to typed fields and that the request goes to the configured base followed by
 * ekonomicke-subjekty-rs and the IČO. The second checks that a 404 becomes an ApiException
 * carrying the code and the body, which ARES turns into a Czech message for the user.
 */
using System;
using System.Linq;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core.Api;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    public class AresRegistrClientTests
    {
        [Fact]
        public void SubjectOfTheRegisterOfSchoolsIsReadFromTheConfiguredAddress()
        {
            using var server = new LocalHttpServer(r => (200,
                "{\"icoId\":\"27074358\",\"zaznamy\":[{\"ico\":\"27074358\",\"obchodniJmeno\":\"Základní škola Lipová\"," +
                "\"datumVzniku\":\"2003-05-14\",\"sidlo\":{\"nazevObce\":\"Brno\",\"psc\":60200,\"textovaAdresa\":\"Lipová 12, 60200 Brno\"}}]}"));
            // The base ends in /rest, and the expected request path keeps that prefix before the
            // resource.
            var api = new EkonomickeSubjektyRsApi(server.BaseUrl + "/rest");

            EkonomickySubjektRs subjekt = api.VratEkonomickySubjektRs("27074358");

            Assert.Equal("27074358", subjekt.IcoId);
            ZaznamRs zaznam = subjekt.Zaznamy.Single();
            Assert.Equal("Základní škola Lipová", zaznam.ObchodniJmeno);
            Assert.Equal(new DateTime(2003, 5, 14), zaznam.DatumVzniku);
            Assert.Equal("Brno", zaznam.Sidlo.NazevObce);
            // psc arrives as the JSON number 60200 and is expected as the numeric Psc.
            Assert.Equal(60200, zaznam.Sidlo.Psc);

            var request = server.Requests.Single();
            Assert.Equal("GET", request.Method);
            Assert.Equal("/rest/ekonomicke-subjekty-rs/27074358", request.PathAndQuery);
        }

        [Fact]
        public void NotFoundAnswerBecomesApiExceptionThatAresTurnsIntoTheUserMessage()
        {
            const string chyba = "{\"kod\":\"NENALEZENO\",\"subKod\":\"VYSTUP_SUBJEKT_NENALEZEN\",\"popis\":\"Subjekt nenalezen\"}";
            using var server = new LocalHttpServer(r => (404, chyba));
            // No /rest prefix here; the listener answers 404 whatever the path.
            var api = new EkonomickeSubjektyRsApi(server.BaseUrl);

            var ex = Assert.Throws<ApiException>(() => api.VratEkonomickySubjektRs("12345679"));

            Assert.Equal(404, ex.ErrorCode);
            Assert.Equal(chyba, ex.ErrorContent);
            Assert.Equal("Error calling VratEkonomickySubjektRs: " + chyba, ex.Message);
            Assert.Equal("V ARES nebyl nalezen ekonomický subjekt pro IČO 12345679. Zkontrolujte zadané IČO.",
                ARES.DejUzivatelskouChybuAres(ex, "12345679"));
        }
    }
}
