/*
 * Keeps a process-wide table of named HttpClient instances and runs GET and POST calls through
 * them by name. AddClient must register a name with its base URI first; for an unknown name
 * GetStreamAsync, GetStringAsync and PostAsync return null without sending anything. Failed
 * requests are passed to SupervisorCore.LogException and also yield null, so null covers both
 * cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

using Torravio.Framework;

using MimeKit;
using MimeKit.Cryptography;

namespace Alvilia.Komunikace;

public static class APIClient
{
	static APIClientFactory factory = new APIClientFactory();
	static APIClientFactory Factory
	{
		get { return factory; }
	}

	/// <summary>
	/// Implements IHttpClientFactory only as a lookup of clients stored by AddClient; CreateClient
	/// returns null for an unregistered name instead of creating one.
	/// </summary>
	private class APIClientFactory : IHttpClientFactory
	{
		internal Dictionary<string, HttpClient> clients = new();

		public HttpClient? CreateClient(string name)
		{
			if (clients.TryGetValue(name, out var client) == false)
				return null;

			return client;
		}
	}


	public static async Task<Stream?> GetStreamAsync(string clientname, string path)
	{
		if (Factory.clients.TryGetValue(clientname, out var client))
		{
			try
			{
				var response = await client.GetAsync(path);
				// A non-success status throws here, so an error page body is not returned as the
				// stream content.
				response.EnsureSuccessStatusCode();
				var stream = await response.Content.ReadAsStreamAsync();
				using (stream)
				{
					// The body is copied and rewound to position 0, so the returned stream stays
					// readable after the using block disposes the network stream.
					MemoryStream ms = new MemoryStream();
					stream.CopyTo(ms);
					ms.Position = 0;
					return ms;
				}
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(ex);
			}
		}
		return null;
	}

	public static async Task<string?> GetStringAsync(string clientname, string path)
	{
		if (Factory.clients.TryGetValue(clientname, out var client))
		{
			try
			{
				var txt = await client.GetStringAsync(path);
				return txt;
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(ex);
			}
								
		}
		return null;
	}
	public static async Task<string?> PostAsync(string clientname, string path, string body)
	{
		if (Factory.clients.TryGetValue(clientname, out var client))
		{
			return await PostAsync(client, path, body, ex => SupervisorCore.LogException(ex));
		}
		return null;
	}

	/// <summary>
	/// A non-success status throws, goes to logException (which may be null) and the method returns
	/// null.
	/// </summary>
	internal static async Task<string?> PostAsync(HttpClient client, string path, string body, Action<Exception>? logException)
	{
		try
		{
			using var content = new StringContent(body);
			using var response = await client.PostAsync(path, content);
			response.EnsureSuccessStatusCode();
			var responseString = await response.Content.ReadAsStringAsync();
			return responseString;
		}
		catch (Exception ex)
		{
			logException?.Invoke(ex);
		}
		return null;
	}

	public static void AddClient(string name, string baseuri, TimeSpan? timeout = null)
	{
		// An existing name is kept, so a repeat call with another base URI or timeout has no
		// effect; the default timeout is 10 minutes.
		if (Factory.clients.ContainsKey(name) == false)
			Factory.clients.Add(name, new HttpClient() { BaseAddress = new Uri(baseuri), Timeout = timeout ?? TimeSpan.FromMinutes(10) });
	}
}
