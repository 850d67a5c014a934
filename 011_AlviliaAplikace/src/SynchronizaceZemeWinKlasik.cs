/*
 * Synchronizes countries from the legacy table "a0c4", keyed by its "kod" column, into Zeme
 * objects. Only the SharedKlasik2sStari direction changes anything. In that direction the method
 * finds or creates the Zeme, links it to the sync schema and copies the code and name. It then
 * maps the type to a VAT place and stamps the synchronization time.
 */
using System.Data;

namespace Alvilia.Aplikace;

public class SynchronizaceZemeWinKlasik : SynchronizaceWinKlasik<Zeme>
{
    public SynchronizaceZemeWinKlasik()
    {
        TabulkaWinKlasik = "a0c4";
        SloupceKlice = ["kod"];
    }

    public override void SyncObjektu(Zeme klasikObjekt, DataRow syncObjekt, SmerSynchronizaceEnum smer)
    {
        if (smer == SmerSynchronizaceEnum.SharedKlasik2sStari)
        {
            var kod = TrimIfNotNull(syncObjekt["kod"] as string);
            // When no object is passed in, the method matches an existing Zeme by its trimmed code
            // or else creates a new one. Either way it attaches a new sync ID record for this
            // schema.
            if (klasikObjekt == null)
            {
                klasikObjekt = DataSpace.Query<Zeme>().FirstOrDefault(x => x.Kod == kod);
                if (klasikObjekt == null)
                    klasikObjekt = new Zeme(DataSpace);

                klasikObjekt.GetAXGUID().Synchronizace.Add(new SynchronizaceID(DataSpace) { Schema = Schema, SyncID = DejSyncID(syncObjekt) });
            }

            klasikObjekt.Kod = kod;
            klasikObjekt.Nazev = TrimIfNotNull(syncObjekt["nazev"] as string);
            var typ = Convert.ToInt32(syncObjekt["typ"]);
            // A type of 2 gives EU and 3 gives MimoEU; any other value, such as 1, gives Tuzemsko.
            switch (typ)
            {
                case 2:
                    klasikObjekt.Typ = MistoPlneniDPHEnum.EU;
                    break;
                case 3:
                    klasikObjekt.Typ = MistoPlneniDPHEnum.MimoEU;
                    break;
                default:
                    klasikObjekt.Typ = MistoPlneniDPHEnum.Tuzemsko;
                    break;
            }

            // JeTuzemsko follows Typ, and the country lookup sorts domestic entries first by this
            // flag.
            klasikObjekt.JeTuzemsko = klasikObjekt.Typ == MistoPlneniDPHEnum.Tuzemsko;

            // The timestamp goes on the first sync record for this schema, which may be the one
            // attached above.
            var syncInfo = klasikObjekt.GetAXGUID().Synchronizace.FirstOrDefault(x => x.Schema == Schema);
            if (syncInfo != null)
            {
                syncInfo.DatumPoslSync = DateTime.Now;
            }
        }
    }
}
