/*
 * Static helpers that each open their own FluentFTP client and apply the optional port and the
 * credentials. Each then connects, moves into the given subfolder and uploads, downloads, lists,
 * checks or moves files, and the client is disposed at the end of the call. No state is shared
 * between calls, so every call pays for a fresh connection and login. Port and credentials are set
 * before Connect because they are read when the connection opens. Nothing here catches exceptions,
 * so a refused login or a missing folder reaches the caller as an exception.
 */
using FluentFTP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Alvilia.Komunikace
{
    public static class FTP
    {
        #region upload / download

        /// <summary>
        /// Returns a text log of what was deleted and uploaded, or null when host is blank and
        /// nothing is done. The log starts as null; in C# a null string plus text gives that text,
        /// so the first appended line needs no special case.
        /// </summary>
        public static string? NahrejNaFTP(string host, string subfolder, string userName, string password,
         string filename, byte[] data, bool deleteFolderBeforeUpload = false, int? port = null)
        {
            string? reseni = null;

            if (!string.IsNullOrWhiteSpace(host))
            {
                string url = host + "/" + subfolder;
				using (FtpClient cl = new FtpClient(host))
				{
					if (port.HasValue)
					{
						cl.Port = port.Value;
					}

					cl.Credentials = new NetworkCredential(userName, password);



					cl.Connect();

					// A null or empty subfolder leaves the client in the directory it lands in
					// after login.
					if (!string.IsNullOrEmpty(subfolder))
					{
						cl.SetWorkingDirectory(subfolder);
					}

					// Deletes every entry the listing returns for the working directory and logs
					// each one before the new file goes up.
					if (deleteFolderBeforeUpload)
					{
						foreach (FtpListItem item in cl.GetListing().ToList())
						{
							cl.DeleteFile(item.FullName);
							reseni += @"deleted " + item.FullName + Environment.NewLine;
						}
					}
					// A positive size means the target already exists, so it is removed and
					// logged. A size of zero or less skips the delete, and the upload below
					// overwrites in any case.
					if (cl.GetFileSize(filename) > 0)
					{
						cl.DeleteFile(filename);
						reseni += @"deleted " + filename + Environment.NewLine;
					}
					// The measured time covers only the upload call.
					DateTime starttime = DateTime.Now;
					cl.UploadBytes(data, filename, FtpRemoteExists.Overwrite);
					double durationSeconds = (DateTime.Now - starttime).TotalSeconds;
					// Kilobytes for the log use integer division by 1000, so 2500 bytes give 2 and
					// null data gives 0.
					int bytesPerSecond = (data == null ? 0 : data.Length) / 1000;
					reseni += $"{filename} uploaded to {host} at {DateTime.Now:dd.MM.yyyy HH:mm} ... {bytesPerSecond:n0} kb in {durationSeconds:n2} seconds";
				}
			}


            return reseni;
        }


        /// <summary>
        /// Returns the file content, or null when host is blank or the file's reported size is not
        /// positive, so an empty remote file also yields null.
        /// </summary>
        public static byte[]? StahniZFTP(string host, string subfolder, string userName, string password,
         string filename, int? port = null, bool skipSslValidation = false)
        {
            if (!string.IsNullOrWhiteSpace(host))
            {
                string url = host + "/" + subfolder;
                using (FtpClient cl = new FtpClient(host))
                {
                    if (port.HasValue)
                    {
                        cl.Port = port.Value;
                    }

                    cl.Credentials = new NetworkCredential(userName, password);

                    // Optionally skip SSL certificate validation for FTPS connections with untrusted certificates
                    // WARNING: Only use this for trusted servers on secure networks. Enabling this in production can expose you to man-in-the-middle attacks.
                    if (skipSslValidation)
                    {
                        cl.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                        cl.Config.ValidateAnyCertificate = true;
                    }

				    cl.Connect();

					// Here only null skips the folder change; an empty string is still passed to
					// SetWorkingDirectory.
					if (subfolder != null)
						cl.SetWorkingDirectory(subfolder);


					if (cl.GetFileSize(filename) > 0)
                    {
                        // The whole file is read into memory in one call.
                        cl.DownloadBytes(out byte[] retval, filename);
                        return retval;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Downloads every non-directory entry of the folder and decodes each into text, optionally
        /// keeping only names that start with zacinaNa. Returns (name, content) pairs, or an empty
        /// array when host is blank or nothing matches.
        /// </summary>
        public static Tuple<string, string>[] StahniVseZFTP(string host, string subfolder, string userName, string password,
            int? port = null, Encoding? encoding = null, string? zacinaNa = null)
        {
            List<Tuple<string, string>> retval = new List<Tuple<string, string>>();
            if (!string.IsNullOrWhiteSpace(host))
            {
                if (encoding == null)
                {
                    // Without an encoding, file bytes are decoded as code page 1250.
                    encoding = Encoding.GetEncoding(1250);
                }
                string url = host + "/" + subfolder;
                using (FtpClient cl = new FtpClient(host))
                {
                    if (port.HasValue)
                    {
                        cl.Port = port.Value;
                    }

                    cl.Credentials = new NetworkCredential(userName, password);


                    cl.Connect();

                    if (subfolder != null)
                        cl.SetWorkingDirectory(subfolder);

                    FtpListItem[] items = cl.GetListing();
                    if (items.Any())
                    {
                        // The prefix is trimmed and both sides are lowercased, so zacinaNa " Fak"
                        // matches "FAK_01.txt" and "fak.csv". Directories are skipped, but other
                        // entries that are not plain files are kept.
                        foreach (FtpListItem fi in items.Where(x => x.Type != FtpObjectType.Directory && (zacinaNa == null || x.Name.ToLower().StartsWith(zacinaNa.Trim().ToLower()))))
                        {
                            cl.DownloadBytes(out byte[] data, fi.Name);
                            // Each file is decoded whole, so it is held in memory both as bytes
                            // and as text.
                            string content = encoding.GetString(data);
                            retval.Add(new Tuple<string, string>(fi.Name, content));
                        }
                    }
                }
            }
            return retval.ToArray();
        }

		/// <summary>
		/// Byte variant of the text download with the same prefix match. Only entries typed as File
		/// are fetched, so links are skipped here while the text variant keeps them, and nothing is
		/// decoded.
		/// </summary>
		public static Tuple<string, byte[]>[] StahniVseZFTPAsBytes(string host, string subfolder, string userName, string password,
			int? port = null, string? zacinaNa = null)
		{
			List<Tuple<string, byte[]>> retval = new List<Tuple<string, byte[]>>();
			if (!string.IsNullOrWhiteSpace(host))
			{
				string url = host + "/" + subfolder;
				using (FtpClient cl = new FtpClient(host))
				{
					if (port.HasValue)
					{
						cl.Port = port.Value;
					}

					cl.Credentials = new NetworkCredential(userName, password);


					cl.Connect();

					if (subfolder != null)
						cl.SetWorkingDirectory(subfolder);

					FtpListItem[] items = cl.GetListing();
					if (items.Any())
					{
						foreach (FtpListItem fi in items.Where(x => zacinaNa == null || x.Name.ToLower().StartsWith(zacinaNa.Trim().ToLower())))
						{
							if (fi.Type == FtpObjectType.File)
							{
								cl.DownloadBytes(out byte[] data, fi.Name);

								retval.Add(new Tuple<string, byte[]>(fi.Name, data));
							}
						}
					}
				}
			}
			return retval.ToArray();
		}
		/// <summary>
		/// Moves each named file with a positive size into toFolder below the working directory,
		/// overwriting a file of the same name there; missing or empty files stay where they are.
		/// The result is null in every case, including success.
		/// </summary>
		public static Tuple<string, string>[]? PresunSouboryNaFTP(string host, string subfolder, string userName, string password,
		 string[] filenames, int? port = null, string toFolder = "archiv")
        {
            if (!string.IsNullOrWhiteSpace(host))
            {
                string url = host + "/" + subfolder;
                using (FtpClient cl = new FtpClient(host))
                {
                    if (port.HasValue)
                    {
                        cl.Port = port.Value;
                    }

                    cl.Credentials = new NetworkCredential(userName, password);

                    cl.Connect();

                    if (subfolder != null)
                        cl.SetWorkingDirectory(subfolder);
                    // The target folder is created only when there is something to move; a null
                    // array throws here.
                    if (filenames.Any())
                    {
                        if (!cl.DirectoryExists(toFolder))
                        {
                            cl.CreateDirectory(toFolder);
                        }
                        foreach (string filename in filenames)
                        {
                            if (cl.GetFileSize(filename) > 0)
                            {
                                // The target path is relative, so with subfolder "in" and the
                                // default toFolder a file ends up in in/archiv.
                                cl.MoveFile(filename, toFolder + "/" + filename, FtpRemoteExists.Overwrite);
                            }
                        }
                    }

                }
            }
            return null;
        }

        #endregion upload / download

        #region overloading

        /// <summary>
        /// Rewinds the stream to position 0, which needs a seekable stream, and copies all of it
        /// into memory. Bytes before the caller's current position are therefore included too, and
        /// the byte-array overload does the upload.
        /// </summary>
        public static string? NahrejNaFTP(string host, string subfolder, string userName, string password,
          string filename, Stream data, bool deleteFolderBeforeUpload = false, int? port = null)
        {
            MemoryStream ms = new MemoryStream();
            data.Position = 0;
            data.CopyTo(ms);
            return NahrejNaFTP(host, subfolder, userName, password, filename, ms.ToArray(), deleteFolderBeforeUpload, port);
        }

        /// <summary>
        /// Returns true only for a file with a positive size, so an empty file counts as absent.
        /// Unlike the download methods, this method has no blank-host check.
        /// </summary>
        public static bool ExistujeNaFTP(string host, string subfolder, string userName, string password,
                   string filename, int? port = null)
        {

            string url = host + "/" + subfolder;
            using (FtpClient cl = new FtpClient(host))
            {
                if (port.HasValue)
                {
                    cl.Port = port.Value;
                }

                cl.Credentials = new NetworkCredential(userName, password);


                cl.Connect();

                if (subfolder != null)
                    cl.SetWorkingDirectory(subfolder);


                return (cl.GetFileSize(filename) > 0);
            }
        }

        /// <summary>
        /// Returns the names of every listing entry in the folder, directories included.
        /// </summary>
        public static string[] DejSouboryNaFTP(string host, string subfolder, string userName, string password, int? port = null)
        {
            string url = host + "/" + subfolder;
            using (FtpClient cl = new FtpClient(host))
            {
                if (port.HasValue)
                {
                    cl.Port = port.Value;
                }

                cl.Credentials = new NetworkCredential(userName, password);

                cl.Connect();

                if (subfolder != null)
                    cl.SetWorkingDirectory(subfolder);

                return cl.GetListing().Select(x => x.Name).ToArray();

            }
        }
        #endregion overloading




        /// <summary>
        /// Uploads over passive data connections with 150-second timeouts and returns true only
        /// when FluentFTP reports Success.
        /// </summary>
        public static bool UploadToFTP(string host, string subfolder, string userName, string password,
         string remoteFileName, byte[] fileData, int? port = null)
        {
            using (FtpClient cl = new FtpClient(host))
            {
                cl.Credentials = new NetworkCredential(userName, password);
                cl.Config.DataConnectionType = FtpDataConnectionType.PASV;
                // Timeouts are in milliseconds: 150 * 1000 is 150 seconds.
                cl.Config.ConnectTimeout = 150 * 1000;
                cl.Config.ReadTimeout = 150 * 1000;
                cl.Config.DataConnectionConnectTimeout = 150 * 1000;
                cl.Config.DataConnectionReadTimeout = 150 * 1000;

                if (port.HasValue)
                {
                    cl.Port = port.Value;
                }

                cl.Connect();

                // Ensure the target subfolder exists on the FTP server.
                if (!string.IsNullOrWhiteSpace(subfolder))
                {
                    cl.CreateDirectory(subfolder);
                    // After the directory change, remoteFileName is resolved inside the subfolder.
                    cl.SetWorkingDirectory(subfolder);
                }

                using (MemoryStream ms = new MemoryStream(fileData))
                {
                    // The last argument asks FluentFTP to create any missing directories in
                    // remoteFileName's path.
                    var status = cl.UploadStream(ms, remoteFileName, FtpRemoteExists.Overwrite, true);
                    return status == FtpStatus.Success;
                }
            }
        }
    }
}
