/*
 * Stores, reads and deletes files as block blobs in one Azure Storage container, configured by
 * static account name, key and container settings. Each call builds a new client from those
 * settings over HTTPS. Upload names the blob from a Guid and the file's extension and returns the
 * blob URI. Download and delete take that URI and use only its last path segment as the blob name.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Alvilia.Aplikace
{
    public class AzureDokumenty : IAXDokumentyProviderCore
    {
        /// <summary>
        /// Static, so one configuration serves every instance; all three must be set before any
        /// transfer, otherwise DriveNotFoundException is raised.
        /// </summary>
        public static string StorageName { get; set; }
        public static string StorageKey { get; set; }
        public static string Container { get; set; }

        /// <summary>
        /// Keeps only the text after the last dot of nazev: a Guid with "zprava.v2.pdf" gives
        /// "&lt;guid&gt;.pdf", a name without a dot is used whole, and a null name leaves
        /// "&lt;guid&gt;.".
        /// </summary>
        string DejNazevOdkazu(System.Guid guid, string nazev)
        {
            return guid.ToString() + "." + nazev?.Split('.').LastOrDefault();
        }

        public string NahrejSouborBase(System.Guid guid, string nazev, Stream stream)
        {
            return Task.Run(() => NahrejSouborBaseAsync(guid, nazev, stream)).Result;
        }

        public async Task<string> NahrejSouborBaseAsync(System.Guid guid, string nazev, Stream stream)
        {
            try
            {
                // This check is inside the try, so missing settings are logged and the caller gets
                // null rather than an exception.
                if (StorageKey == null || StorageName == null || Container == null)
                {
                    throw new DriveNotFoundException();
                }
                var storageAccount = new CloudStorageAccount(new StorageCredentials(StorageName, StorageKey), true);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference(Container);
                var blockBlob = container.GetBlockBlobReference(DejNazevOdkazu(guid, nazev));
                // Rewinds the source so the whole stream is uploaded even if the caller already
                // read or wrote it.
                stream.Position = 0;
                stream.Flush();
                await blockBlob.UploadFromStreamAsync(stream);
                return blockBlob.Uri.ToString();
            }
            catch (System.Exception e)
            {
                Torravio.Framework.SupervisorCore.LogException(e, Torravio.Framework.LogSeverityEnum.Error);
            }
            return null;
        }

        public Task<Stream> StahniSouborAsync(string url)
        {
            return StahniSouborBaseAsync(url);
        }

        /// <summary>
        /// A null url yields an empty stream; otherwise the blob is copied into memory and rewound
        /// to position 0. With awaitable false the continuation does not resume on the captured
        /// context.
        /// </summary>
        public async Task<Stream> StahniSouborBaseAsync(string url, bool awaitable = false)
        {
            MemoryStream stream = new MemoryStream();

            if (url != null)
            {
                // Reduces the URI returned by the upload to its final segment, which is the blob
                // name.
                url = url.Split('/').LastOrDefault();
                if (StorageKey == null || StorageName == null || Container == null)
                {
                    throw new DriveNotFoundException();
                }
                var storageAccount = new CloudStorageAccount(new StorageCredentials(StorageName, StorageKey), true);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference(Container);
                var blockBlob = container.GetBlockBlobReference(url);
                if (awaitable)
                {
                    await blockBlob.DownloadToStreamAsync(stream);
                }
                else
                {
                    await blockBlob.DownloadToStreamAsync(stream).ConfigureAwait(false);
                }
            }

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Checks only the key, not the account or container name.
        /// </summary>
        public bool MaUzivatelPristupKDokumentum => StorageKey != null;

        public Stream StahniSouborBase(string url)
        {
            return StahniSouborBaseAsync(url).Result;
        }

        public void VymazSouborBase(string url)
        {
            VymazSouborBaseAsync(url).Wait();
        }

        protected async Task VymazSouborBaseAsync(string url)
        {
            if (url != null)
            {
                url = url.Split('/').LastOrDefault();
                if (StorageKey == null || StorageName == null || Container == null)
                {
                    throw new DriveNotFoundException();
                }
                var storageAccount = new CloudStorageAccount(new StorageCredentials(StorageName, StorageKey), true);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference(Container);
                var blockBlob = container.GetBlockBlobReference(url);
                // A blob that is already gone is not an error; a null url does nothing.
                await blockBlob.DeleteIfExistsAsync().ConfigureAwait(false);
            }
        }
    }
}
