/*
 * Runs an automation job in a separate runner process and caps how many such processes run at
 * once. Spust first takes a slot from a shared semaphore. PripravAssembly then fills a per-version
 * cache directory with assemblies downloaded from blob storage, and VytvorProces builds the
 * command line. Odbav starts the process, sends the SQL credentials as one JSON line on standard
 * input, and reads JSON progress messages from standard output until the process ends, is
 * cancelled or times out. The returned string is an error text, or null when none was reported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Torravio.Framework;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace;

/// <summary>
/// Spusti automat jako samostatny proces Torravio.Automat.Runner.
/// </summary>
/// <remarks>
/// Assembly se pripravi do adresare cache. Adresare, ktere se dlouho nepouzivaly, uklidi <see cref="UklidCache"/>.
/// </remarks>
public static class AutomatVProcesu
{
	/// <summary>
	/// Zakladni seznam assembly, kdyz se vypis slozky verze v blobu nezdari.
	/// </summary>
	private static readonly string[] ProduktoveAssembly =
	{
		"Torravio.API",
		"Torravio.WMS.API",
		"Torravio.WMS.Contracts",
		"Alvilia.API",
		"Alvilia.Knihovna"
	};

	/// <summary>Kolik automatu smi bezet v jednom okamziku. Ostatni si pockaji.</summary>
	private static readonly int maxSoubeznych = NactiMaxSoubeznych();

	/// <summary>
	/// Takes the parallel-run cap from TORRAVIO_AUTOMAT_MAX_SOUBEZNE. A missing, non-numeric, zero
	/// or negative value falls back to 5.
	/// </summary>
	private static int NactiMaxSoubeznych()
	{
		int hodnota;

		return int.TryParse(Environment.GetEnvironmentVariable("TORRAVIO_AUTOMAT_MAX_SOUBEZNE"), out hodnota) && hodnota > 0
			? hodnota
			: 5;
	}

	/// <summary>
	/// Static field initializers run in textual order, so maxSoubeznych is already set here. The
	/// semaphore starts with every slot free, and its maximum equals the cap, so an unmatched
	/// Release throws.
	/// </summary>
	private static readonly SemaphoreSlim Sloty = new(maxSoubeznych, maxSoubeznych);

	/// <summary>Kolik automatu smi bezet zaroven.</summary>
	public static int MaxSoubeznych => maxSoubeznych;

	/// <summary>Adresar runtime cache.</summary>
	internal static string KorenCache { get; set; } = Path.Combine(PathCore.CacheFolder, "automat");

	/// <summary>Jak dlouho nechat neuzivany adresar v cache.</summary>
	public static TimeSpan PlatnostCache { get; set; } = TimeSpan.FromHours(12);

	/// <summary>Po teto dobe se proces ukonci.</summary>
	public static TimeSpan Timeout { get; set; } = TimeSpan.FromHours(3);

	/// <summary>Spusti Torravio.Automat.Runner a preda mu, co ma provest.</summary>
	/// <param name="database">Databaze automatu.</param>
	/// <param name="version">Verze, proti ktere se automat spousti.</param>
	/// <param name="userLibraryName">Uzivatelska knihovna z katalogu automatu.</param>
	public static async Task<string> Spust(FennodexParams input, string database, string version, string userLibraryName,
		string sqlServer, string sqlUser, string sqlPassword)
	{
		// The Core name is derived before waiting for a slot, and it is this name, not the
		// caller's, that gets downloaded and passed to the runner. For example, "Abc" becomes
		// "Abc.Core".
		string knihovnaCore = DejNazevKnihovnyCore(userLibraryName);
		// ZaberSlot returns null once a slot is held. It returns an error text only when the job
		// was cancelled while waiting, and in that case no slot was taken and nothing may be
		// released.
		string chyba = await ZaberSlot(input, database);

		if (chyba != null)
			return chyba;

		// The slot is released in finally, so it comes back even when preparation or the process
		// run throws. This point is reached only after a slot was actually taken.
		try
		{
			return await SpustSeSlotem(input, database, version, knihovnaCore, sqlServer, sqlUser, sqlPassword);
		}
		finally
		{
			Sloty.Release();
		}
	}

	/// <param name="userLibraryName">Jmeno uzivatelske knihovny; core knihovna se z nej odvozuje (Core suffix).</param>
	internal static string? DejNazevKnihovnyCore(string? userLibraryName)
	{
		// A null, empty or whitespace name yields null. Later this means no user library is
		// downloaded and no --knihovna argument is passed.
		if (string.IsNullOrWhiteSpace(userLibraryName))
			return null;

		// The comparison ignores case, so "Abc.core" is kept as is instead of becoming
		// "Abc.core.Core".
		return userLibraryName.EndsWith(".Core", StringComparison.OrdinalIgnoreCase)
			? userLibraryName
			: userLibraryName + ".Core";
	}

	/// <summary>
	/// It first tries without waiting, so the common case reports nothing. Otherwise it waits in
	/// 5-second steps, so a cancelled job is noticed within about that time even while every slot
	/// is busy.
	/// </summary>
	private static async Task<string?> ZaberSlot(FennodexParams input, string database)
	{
		if (await Sloty.WaitAsync(TimeSpan.Zero))
			return null;

		input.Progress($"Cekam na volny slot automatu (soubezne max {MaxSoubeznych})");

		while (!await Sloty.WaitAsync(TimeSpan.FromSeconds(5)))
		{
			if (input.IsCancelled)
				return $"Automat {database} byl zrusen jeste driv, nez se uvolnil slot.";
		}

		return null;
	}

	/// <summary>
	/// Assumes the caller holds a slot. A failure while preparing assemblies is logged and turned
	/// into an error text instead of propagating, so no process is started.
	/// </summary>
	private static async Task<string> SpustSeSlotem(FennodexParams input, string database, string version,
		string? userLibraryName, string sqlServer, string sqlUser, string sqlPassword)
	{
		string adresar;

		try
		{
			adresar = await PripravAssembly(version, userLibraryName);
		}
		catch (Exception ex)
		{
			SupervisorCore.LogException(ex, LogSeverityEnum.Error);

			return $"Verzovane assembly {version} se nepodarilo pripravit: {ex.Message}";
		}

		string runner = NajdiRunner();
		using Process proces = VytvorProces(runner, adresar, version, database, userLibraryName, input.Names);

		return await Odbav(proces, input, database, version, sqlServer, sqlUser, sqlPassword);
	}

	/// <summary>
	/// The process must be started before its redirected streams can be used. Standard output and
	/// standard error are drained concurrently with the cancellation watcher, so neither pipe can
	/// fill up and block the runner.
	/// </summary>
	private static async Task<string?> Odbav(Process proces, FennodexParams input, string database, string version,
		string sqlServer, string sqlUser, string sqlPassword)
	{
		StringBuilder chyby = new();
		string? vysledek = null;

		proces.Start();

		// Credentials travel as a single JSON line on standard input, not as command-line
		// arguments.
		await proces.StandardInput.WriteLineAsync(
			JsonSerializer.Serialize(new { Server = sqlServer, Uzivatel = sqlUser, Heslo = sqlPassword }));
		await proces.StandardInput.FlushAsync();
		// Closing standard input after that line lets the runner read to end of input.
		proces.StandardInput.Close();

		// The callback stores the last reported error in vysledek, which VyhodnotKonec uses after
		// the process has exited.
		Task<string?> protokol = CtiProtokol(proces, input, database, version, hlaseni => vysledek = hlaseni);
		Task ctiChyby = CtiChyby(proces, chyby);

		using CancellationTokenSource timeout = new(Timeout);

		// The timeout counts from after the credentials were written. When it fires,
		// ProhlidkaZruseni kills the process and rethrows, and WhenAll surfaces that cancellation
		// here.
		try
		{
			await Task.WhenAll(
				ProhlidkaZruseni(proces, input, timeout.Token),
				protokol,
				ctiChyby);

			// Waiting for exit after the streams have closed makes ExitCode readable, and this
			// wait also honours the timeout.
			await proces.WaitForExitAsync(timeout.Token);
		}
		catch (OperationCanceledException)
		{
			// The cancellation may come from WaitForExitAsync rather than from the watcher, so the
			// process is killed here as well. Ukonci skips a process that has already exited.
			Ukonci(proces, database);

			return $"Automat {database} prekrocil limit {Timeout.TotalHours:0.#} h a byl ukoncen.";
		}

		return VyhodnotKonec(proces.ExitCode, vysledek, chyby.ToString(), database);
	}

	/// <summary>
	/// Each non-empty output line is read as a JSON object with a "druh" string and an "obsah"
	/// object. Lines that fail to parse go to the trace log and are skipped. Only a "vysledek"
	/// message changes the result: its "chyba" property becomes the error text, and a later such
	/// message replaces an earlier one. The loop ends when the runner closes its output.
	/// </summary>
	private static async Task<string?> CtiProtokol(Process proces, FennodexParams input, string database, string version,
		Action<string> nastavVysledek)
	{
		string? chyba = null;

		while (await proces.StandardOutput.ReadLineAsync() is { } radek)
		{
			if (string.IsNullOrWhiteSpace(radek))
				continue;

			JsonDocument hlaseni;

			try
			{
				hlaseni = JsonDocument.Parse(radek);
			}
			catch (JsonException)
			{
				Trace.TraceInformation($"Automat {database}: {radek}");
				continue;
			}

			// Each parsed document is disposed right after its line is handled.
			using (hlaseni)
			{
				JsonElement obsah = hlaseni.RootElement.GetProperty("obsah");
				string? druh = hlaseni.RootElement.GetProperty("druh").GetString();

				switch (druh)
				{
					case "funkce-start":
						string? nazev = Text(obsah, "nazev");
						// Missing numbers become 0. For example, poradi 3 and celkem 10 report the
						// third of ten steps.
						input.Progress(Cislo(obsah, "poradi"), Cislo(obsah, "celkem"), $"Makam v {database} na {nazev}");
						SupervisorCore.LogEvent($"Automat {database}", $"Spoustim v databazi {database} bozskou funkci {nazev} ({version})");

						break;

					case "funkce-konec":
						SupervisorCore.LogEvent($"Automat {database}", $"Ukoncuji v databazi {database} bozskou funkci {Text(obsah, "nazev")} ({version})");

						break;

					case "funkce-chyba":
						SupervisorCore.LogEvent($"Automat {database}", $"Method {Text(obsah, "nazev")} finished on database: {database} with errors " +
							$"({version}). - {Text(obsah, "chyba")}");

						break;

					case "vysledek":
						if (obsah.TryGetProperty("chyba", out JsonElement chybaVysledku))
							chyba = chybaVysledku.GetString();

						break;
				}
			}
		}

		nastavVysledek(chyba);

		return chyba;
	}

	/// <summary>
	/// Collects every standard error line; VyhodnotKonec logs them and may quote them in the error
	/// text.
	/// </summary>
	private static async Task CtiChyby(Process proces, StringBuilder chyby)
	{
		while (await proces.StandardError.ReadLineAsync() is { } radek)
			chyby.AppendLine(radek);
	}

	/// <summary>
	/// Checks every 5 seconds while the process runs. A job cancellation kills the process and
	/// returns normally, so the result still comes from the exit code and the protocol. A timeout
	/// kills the process and rethrows, so Odbav reports the timeout.
	/// </summary>
	private static async Task ProhlidkaZruseni(Process proces, FennodexParams input, CancellationToken token)
	{
		while (!proces.HasExited)
		{
			if (input.IsCancelled)
			{
				Ukonci(proces, input.Database);

				return;
			}

			try
			{
				await Task.Delay(TimeSpan.FromSeconds(5), token);
			}
			catch (OperationCanceledException)
			{
				Ukonci(proces, input.Database);

				throw;
			}
		}
	}

	/// <summary>
	/// Standard error is logged as Info on exit code 0 and as Error otherwise. On 0 the reported
	/// error, possibly null, is returned unchanged. On any other code a reported error wins;
	/// without one, a message is built from the code and up to 500 characters of standard error.
	/// For example, code 3 with empty standard error ends with "kodem 3 bez dalsiho vysvetleni."
	/// </summary>
	private static string VyhodnotKonec(int navratovyKod, string? vysledek, string chyby, string database)
	{
		if (!string.IsNullOrWhiteSpace(chyby))
			SupervisorCore.LogEvent($"Automat {database}", chyby, navratovyKod == 0 ? LogSeverityEnum.Info : LogSeverityEnum.Error);

		if (navratovyKod == 0)
			return vysledek;

		return !string.IsNullOrWhiteSpace(vysledek)
			? vysledek
			: $"Automat {database} skoncil s navratovym kodem {navratovyKod}" + (string.IsNullOrWhiteSpace(chyby) ? " bez dalsiho vysvetleni." : ": " + Zkrat(chyby));
	}

	/// <summary>
	/// Kills the whole process tree, so child processes of the runner end too. A failure to kill is
	/// logged instead of thrown.
	/// </summary>
	private static void Ukonci(Process proces, string database)
	{
		try
		{
			if (!proces.HasExited)
				proces.Kill(entireProcessTree: true);
		}
		catch (Exception ex)
		{
			SupervisorCore.LogEvent($"Automat {database}", "Proces se nepodarilo ukoncit: " + ex.Message,
				LogSeverityEnum.Error);
		}
	}

	/// <summary>
	/// Returns a process that has not been started yet. ArgumentList passes each value as a
	/// separate argument, so values containing spaces or commas need no quoting. A runner given as
	/// a .dll is launched through the dotnet host with the dll as the first argument. The fixed
	/// arguments come first, then the optional --rezim, --faze and --knihovna, and finally the
	/// localization arguments.
	/// </summary>
	internal static Process VytvorProces(string runner, string adresar, string version, string database, string? userLibraryName,
		IEnumerable<string> funkce, string? rezim = null, int faze = 0)
	{
		ProcessStartInfo start = new()
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			CreateNoWindow = true,
			// Konzole cte i pise v kodove strance systemu, ne v UTF-8.
			StandardOutputEncoding = Encoding.UTF8,
			StandardErrorEncoding = Encoding.UTF8
		};

		if (runner.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
		{
			start.FileName = "dotnet";
			start.ArgumentList.Add(runner);
		}
		else
			start.FileName = runner;

		start.ArgumentList.Add("--adresar");
		start.ArgumentList.Add(adresar);
		start.ArgumentList.Add("--verze");
		start.ArgumentList.Add(version);
		start.ArgumentList.Add("--databaze");
		start.ArgumentList.Add(database);
		start.ArgumentList.Add("--funkce");
		// Function names are joined with commas, so ["A","B"] gives "A,B". A null list gives an
		// empty value after --funkce.
		start.ArgumentList.Add(string.Join(",", funkce ?? Enumerable.Empty<string>()));

		if (!string.IsNullOrEmpty(rezim))
		{
			start.ArgumentList.Add("--rezim");
			start.ArgumentList.Add(rezim);
		}

		// A phase of 0 or below is omitted, and a positive one is written with invariant-culture
		// digits.
		if (faze > 0)
		{
			start.ArgumentList.Add("--faze");
			start.ArgumentList.Add(faze.ToString(CultureInfo.InvariantCulture));
		}

		if (!string.IsNullOrEmpty(userLibraryName))
		{
			start.ArgumentList.Add("--knihovna");
			start.ArgumentList.Add(userLibraryName);
		}

		PridejLokalizaci(start, CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, TimeZoneInfo.Local.Id);

		return new Process { StartInfo = start };
	}


	/// <summary>Predava procesu automatu aktualni lokalizaci a casovou zonu.</summary>
	internal static void PridejLokalizaci(ProcessStartInfo start, CultureInfo kultura, CultureInfo uiKultura, string casovaZona)
	{
		// Every input is checked before anything is added, so a failed check leaves the arguments
		// unchanged. The time zone id is also set as the child's TZ environment variable.
		if (start == null)
			throw new ArgumentNullException(nameof(start));
		if (kultura == null)
			throw new ArgumentNullException(nameof(kultura));
		if (uiKultura == null)
			throw new ArgumentNullException(nameof(uiKultura));
		if (string.IsNullOrWhiteSpace(casovaZona))
			throw new ArgumentException("Casova zona nesmi byt prazdna.", nameof(casovaZona));

		start.ArgumentList.Add("--kultura");
		start.ArgumentList.Add(kultura.Name);
		start.ArgumentList.Add("--ui-kultura");
		start.ArgumentList.Add(uiKultura.Name);
		start.ArgumentList.Add("--casova-zona");
		start.ArgumentList.Add(casovaZona);
		start.Environment["TZ"] = casovaZona;
	}

	/// <summary>Je k dispozici sestaveny runner?</summary>
	public static bool JeDostupny => NajdiRunner() != null;

	/// <returns>
	/// Spustitelny runner z cilove slozky, nebo null, kdyz v ni runner neni.
	/// </returns>
	internal static string? NajdiRunner()
	{
		// The runner dll must exist in the application base directory. If it does, a native
		// launcher next to it is preferred, the .exe name before the one without an extension;
		// otherwise the dll path itself is returned.
		string adresar = AppContext.BaseDirectory;
		string dll = Path.Combine(adresar, "Torravio.Automat.Runner.dll");

		if (!File.Exists(dll))
			return null;

		foreach (string kandidat in new[] { "Torravio.Automat.Runner.exe", "Torravio.Automat.Runner" })
		{
			string cesta = Path.Combine(adresar, kandidat);

			if (File.Exists(cesta))
				return cesta;
		}

		return dll;
	}

	internal static async Task<string> PripravAssembly(string version, string? userLibraryName)
	{
		// Dots become underscores for both the cache directory and the blob paths. For example,
		// "5.2.1" gives directory KorenCache/5_2_1 and blob prefix "API/5_2_1/".
		string versionPath = version.Replace(".", "_");
		string adresar = Path.Combine(KorenCache, versionPath);

		Directory.CreateDirectory(adresar);

		InstallerBlobManager blob = DocasnyAutomat.VytvorBlobManager();

		List<FileInfoDto>? soubory = null;

		try
		{
			List<FileInfoDto>? seznam = await blob.GetFileListAsync("API/" + versionPath + "/");

			// Only dlls whose names start with a product prefix are kept, each with its blob hash.
			soubory = seznam?
				.Where(soubor => soubor.Name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && JeProduktova(soubor.Name))
				.ToList();
		}
		catch (Exception ex)
		{
			SupervisorCore.LogEvent($"Automat {version}", "Vypis slozky verze v blobu selhal, beru zakladni seznam assembly: " + ex.Message,
				LogSeverityEnum.Error);
		}

		// When the listing threw or kept nothing, the fixed list is used without hashes. A missing
		// blob image throws out of this method.
		if (soubory != null && soubory.Count > 0)
		{
			foreach (FileInfoDto soubor in soubory)
				await ZajistiSoubor(blob, adresar, soubor.RelativePath, Path.GetFileNameWithoutExtension(soubor.Name),
					soubor.Hash);
		}
		else
		{
			foreach (string nazev in ProduktoveAssembly)
				await ZajistiSoubor(blob, adresar, $"API/{versionPath}/{nazev}.dll", nazev, null);
		}

		// The user library comes from a different blob folder and has no hash, so an existing
		// local copy is reused.
		if (!string.IsNullOrEmpty(userLibraryName))
			await ZajistiSoubor(blob, adresar, $"Torravio_{versionPath}/UserLibrary/{userLibraryName}.dll", userLibraryName, null);

		try
		{
			// Touching the directory's write time marks this version as recently used for
			// UklidCache, and a failure to do so is ignored.
			Directory.SetLastWriteTimeUtc(adresar, DateTime.UtcNow);
		}
		catch (IOException)
		{
		}

		// Cleanup runs after the touch and skips the current directory explicitly.
		UklidCache(adresar);

		return adresar;
	}

	/// <summary>
	/// The target file is named after the assembly, not after the blob path. An existing file is
	/// kept when its MD5 matches or when no hash is known. Otherwise the download is written to a
	/// uniquely named temp file and moved over the target, so the target is never half-written. If
	/// the move fails with an IOException, the temp file is deleted and the existing target stays.
	/// </summary>
	private static async Task ZajistiSoubor(InstallerBlobManager blob, string adresar, string cestaVBlobu, string nazevAssembly, string? hashVBlobu)
	{
		string cil = Path.Combine(adresar, $"{nazevAssembly}.dll");

		if (File.Exists(cil) && SouhlasiHash(cil, hashVBlobu))
			return;

		byte[]? obsah = await blob.DownloadFileAsync(cestaVBlobu);

		// A missing or empty download aborts the whole preparation.
		if (obsah == null || obsah.Length == 0)
			throw new InvalidOperationException($"Assembly '{nazevAssembly}' nema v blobu zadny obraz ({cestaVBlobu}).");

		string rozepsany = cil + "." + Guid.NewGuid().ToString("N") + ".tmp";

		await File.WriteAllBytesAsync(rozepsany, obsah);

		try
		{
			File.Move(rozepsany, cil, overwrite: true);
		}
		catch (IOException)
		{
			File.Delete(rozepsany);
		}
	}

	internal static bool SouhlasiHash(string cesta, string? hashVBlobu)
	{
		// With no hash to compare, the existing file counts as matching.
		if (string.IsNullOrWhiteSpace(hashVBlobu))
			return true;

		try
		{
			using FileStream soubor = File.OpenRead(cesta);
			using MD5 md5 = MD5.Create();

			// The local MD5 is compared as hex with the blob hash, ignoring case and dashes. An
			// IOException while reading also counts as a match.
			string hashLokalni = Convert.ToHexString(md5.ComputeHash(soubor)).Replace("-", string.Empty);

			return string.Equals(hashLokalni, hashVBlobu.Replace("-", string.Empty), StringComparison.OrdinalIgnoreCase);
		}
		catch (IOException)
		{
			return true;
		}
	}

	/// <summary>
	/// Smaze adresare verzi, ktere se nepouzivaly aspon <see cref="PlatnostCache"/>.
	/// </summary>
	internal static void UklidCache(string aktualniAdresar)
	{
		string koren = KorenCache;
		// With the default 12 hours, a directory last touched 13 hours ago is deleted. A failure
		// to delete one directory, or to list the root, is ignored, so cleanup never fails the
		// run.
		DateTime mez = DateTime.UtcNow - PlatnostCache;

		try
		{
			foreach (string adresar in Directory.EnumerateDirectories(koren))
			{
				// Paths are compared without regard to case.
				if (string.Equals(adresar, aktualniAdresar, StringComparison.OrdinalIgnoreCase))
					continue;

				try
				{
					if (Directory.GetLastWriteTimeUtc(adresar) < mez)
						Directory.Delete(adresar, recursive: true);
				}
				catch (Exception)
				{
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Prefix match without regard to case.
	/// </summary>
	private static bool JeProduktova(string nazev) =>
		nazev.StartsWith("Torravio", StringComparison.OrdinalIgnoreCase)
		|| nazev.StartsWith("Alvilia", StringComparison.OrdinalIgnoreCase)
		|| nazev.StartsWith("BalikoBot", StringComparison.OrdinalIgnoreCase);

	/// <summary>
	/// A missing property gives null.
	/// </summary>
	private static string? Text(JsonElement obsah, string nazev) =>
		obsah.TryGetProperty(nazev, out JsonElement element) ? element.GetString() : null;

	/// <summary>
	/// A missing property gives 0.
	/// </summary>
	private static int Cislo(JsonElement obsah, string nazev) =>
		obsah.TryGetProperty(nazev, out JsonElement element) ? element.GetInt32() : 0;

	/// <summary>
	/// Trims the text and cuts it to 500 characters plus " ...". For example, 800 characters become
	/// the first 500 followed by " ...".
	/// </summary>
	private static string Zkrat(string text)
	{
		text = text.Trim();

		return text.Length > 500 ? text[..500] + " ..." : text;
	}
}
