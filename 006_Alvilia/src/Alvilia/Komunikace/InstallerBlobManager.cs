/*
 * Wraps one Azure Blob Storage container of installer files: lists blobs under a prefix, downloads
 * a blob into memory, uploads with overwrite, and computes a blob's MD5 and stores it as its
 * content hash. The container client is built once in the constructor from the connection string
 * and container name. Every method first checks that the container exists and throws a plain
 * Exception when it does not.
 */
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Alvilia.Komunikace;

public class InstallerBlobManager
{
    public string ContainerName { get; set; }
    public string ConnectionString { get; set; }
    private BlobContainerClient ContainerClient { get; set; }

    public InstallerBlobManager(string containerName, string connectionString)
    {
        ContainerName = containerName;
        ConnectionString = connectionString;
        ContainerClient = new BlobContainerClient(connectionString, containerName);
    }

    // Metoda pro získání seznamu souborů v Azure Blob Storage
    public async Task<List<FileInfoDto>> GetFileListAsync(string prefix)
    {
        if (!ContainerClient.Exists())
            throw new Exception("Container 'install' does not exist");

        // GetBlobs pages through the whole listing synchronously before the projection. Hash is
        // the stored MD5 as hyphenated hex pairs, so bytes 0x0A, 0xFF give "0A-FF", or an empty
        // string when none is stored; FileSize falls back to 0.
        var blobList = ContainerClient.GetBlobs(prefix: prefix).ToList();

        var files = blobList.Select(b => new FileInfoDto
        {
            Name = Path.GetFileName(b.Name),
            RelativePath = b.Name,
            Hash = BitConverter.ToString(b.Properties.ContentHash ?? Array.Empty<byte>()),
            FileSize = b.Properties.ContentLength.GetValueOrDefault(),
            Url = $@"{ContainerClient.Uri}/{b.Name}"
        }).ToList();

        return files;
    }

    // Metoda pro stažení souboru z Azure Blob Storage
    public async Task<byte[]> DownloadFileAsync(string name)
    {
        if (!ContainerClient.Exists())
            throw new Exception("Container 'install' does not exist");

        var blobClient = ContainerClient.GetBlobClient(name);

        // Stáhneme blob
        var downloadResponse = await blobClient.DownloadAsync();
        using var ms = new MemoryStream();
        await downloadResponse.Value.Content.CopyToAsync(ms);
        // The entire blob is buffered in memory before its bytes are returned.
        return ms.ToArray();
    }

    // Metoda pro nahrání souboru do Azure Blob Storage
    public async Task UploadFileAsync(Stream content, string name, byte[] md5Hash)
    {
        if (!ContainerClient.Exists())
            throw new Exception("Container 'install' does not exist");

        // A blob with the same name is replaced.
        BlobClient blobClient = ContainerClient.GetBlobClient(name);

        // Nahrajeme blob
        await blobClient.UploadAsync(content, overwrite: true);
    }

    // Metoda pro výpočet MD5 hash souboru
    public async Task<string> ComputeMD5Async(string name)
    {
        if (!ContainerClient.Exists())
            throw new Exception("Container 'install' does not exist");

        // Získání klienta blobu
        BlobClient blobClient = ContainerClient.GetBlobClient(name);

        // Stahování souboru z Azure Blob Storage
        var blobDownloadInfo = await blobClient.DownloadAsync();
        var blobStream = blobDownloadInfo.Value.Content;        

        // Výpočet MD5
        byte[] fileMd5;
        using (MD5 md5 = MD5.Create())
        {
            // The hash is computed by reading the downloaded stream to its end; it is then written
            // as the blob's ContentHash header and returned in the same hyphenated hex form
            // GetFileListAsync reports.
            fileMd5 = md5.ComputeHash(blobStream);
        }

        // Uložení MD5 zpátky do Blob metadat
        blobClient.SetHttpHeaders(new BlobHttpHeaders { ContentHash = fileMd5 });

        return BitConverter.ToString(fileMd5);
    }
}
