/*
 * Keeps one lazily built SignalR hub connection joined to one warehouse group, plus an HttpClient
 * for snapshot queries. ConnectAsync starts the connection and moves the subscription to the
 * requested group, and the Reconnected handler rejoins the remembered group. NotifyChangedAsync
 * needs a prior successful ConnectAsync, and ExpandSparseToDense turns GetSnapshotAsync's sparse
 * rows into zero-filled per-resource arrays.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Reservations.Contracts;

namespace Reservations.Client
{
    /// <summary>
    /// Client for reservation data. Two operations:
    /// <list type="bullet">
    /// <item><description>SignalR live updates for "did anything in my skupina change just now?".</description></item>
    /// <item><description>REST snapshot fetch for resources + date range.</description></item>
    /// </list>
    /// </summary>
    public sealed class ReservationClient : IAsyncDisposable
    {
        private readonly HttpClient _http;
        private readonly Uri _hubUrl;
        private HubConnection? _hub;
        /// <summary>
        /// Last group the Subscribe call returned for; null also means no subscription, and it is
        /// reset whenever the connection restarts.
        /// </summary>
        private string? _subscribedSkupina;

        public event EventHandler<ReservationChangedEventDto>? ReservationChanged;

        public ReservationClient(HttpClient http, Uri hubUrl)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _hubUrl = hubUrl ?? throw new ArgumentNullException(nameof(hubUrl));
        }

        public bool IsConnected => _hub?.State == HubConnectionState.Connected;

        /// <summary>Connect to the Hub and join the warehouse group for the
        /// calendar's skupina.</summary>
        public async Task ConnectAsync(string skupinaSkladu, CancellationToken ct = default)
        {
            // The hub and its handlers are created only once, so repeated ConnectAsync calls never
            // register duplicate handlers.
            if (_hub is null)
            {
                _hub = new HubConnectionBuilder()
                    .WithUrl(_hubUrl)
                    .WithAutomaticReconnect()
                    .Build();
                _hub.On<ReservationChangedEventDto>("ReservationChanged", evt =>
                    ReservationChanged?.Invoke(this, evt));
                // A reconnected SignalR connection has no group membership, so the remembered
                // group is joined again; failures are ignored.
                _hub.Reconnected += async _ =>
                {
                    try { await _hub!.InvokeAsync("Subscribe", _subscribedSkupina).ConfigureAwait(false); }
                    catch { /* best-effort */ }
                };
            }

            // A freshly started connection belongs to no group, so the remembered group is cleared
            // to force the subscribe step below.
            if (_hub.State == HubConnectionState.Disconnected)
            {
                await _hub.StartAsync(ct).ConfigureAwait(false);
                _subscribedSkupina = null;
            }

            // Case-insensitive, so switching from "A" to "a" keeps the current subscription;
            // leaving the old group is best-effort and runs with null when nothing was joined.
            if (!string.Equals(_subscribedSkupina, skupinaSkladu, StringComparison.OrdinalIgnoreCase))
            {
                try { await _hub.InvokeAsync("Unsubscribe", _subscribedSkupina, ct).ConfigureAwait(false); }
                catch { /* best-effort */ }
                // Cleared before subscribing so a failed Subscribe leaves the state null and the
                // next call tries again.
                _subscribedSkupina = null;
                await _hub.InvokeAsync("Subscribe", skupinaSkladu, ct).ConfigureAwait(false);
                _subscribedSkupina = skupinaSkladu;
            }
            else if (_subscribedSkupina is null && skupinaSkladu is null)
            {
                await _hub.InvokeAsync("Subscribe", (string?)skupinaSkladu, ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Leaves the group best-effort, then stops the connection but keeps the hub object, so a
        /// later ConnectAsync restarts it with its handlers.
        /// </summary>
        public async Task DisconnectAsync(CancellationToken ct = default)
        {
            if (_hub is null) return;
            try
            {
                await _hub.InvokeAsync("Unsubscribe", _subscribedSkupina, ct).ConfigureAwait(false);
            }
            catch { /* best-effort */ }
            _subscribedSkupina = null;
            if (_hub.State != HubConnectionState.Disconnected)
                await _hub.StopAsync(ct).ConfigureAwait(false);
        }

        /// <summary>Reports to peers that <paramref name="resourceIds"/>
        /// (in this warehouse) have changed. Throws if not connected.</summary>
        public async Task NotifyChangedAsync(
            string? skupinaSkladu, Guid[] resourceIds,
            CancellationToken ct = default)
        {
            // The connection check comes first, so even an empty array throws when disconnected.
            if (_hub is null || _hub.State != HubConnectionState.Connected)
                throw new InvalidOperationException("SignalR hub is not connected. Call ConnectAsync first.");
            if (resourceIds is null || resourceIds.Length == 0) return;
            await _hub.InvokeAsync("NotifyChanged", skupinaSkladu, resourceIds, ct).ConfigureAwait(false);
        }

        /// <summary>Fetch a snapshot for caller-supplied resources.</summary>
        public async Task<SnapshotResponseDto> GetSnapshotAsync(
            string? skupinaSkladu, Guid[] resourceIds, DateTime dateFrom, DateTime dateTo,
            CancellationToken ct = default)
        {
            // A null resource list is sent as an empty array; the relative path resolves against
            // the HttpClient's BaseAddress.
            var req = new SnapshotRequestDto(
                skupinaSkladu, resourceIds ?? Array.Empty<Guid>(), dateFrom, dateTo);
            using var resp = await _http.PostAsJsonAsync(
                "api/reservations/snapshot", req, ct).ConfigureAwait(false);
            resp.EnsureSuccessStatusCode();
            var dto = await resp.Content.ReadFromJsonAsync<SnapshotResponseDto>(ct).ConfigureAwait(false);
            return dto ?? throw new InvalidOperationException("SnapshotResponseDto deserialization returned null.");
        }

        /// <summary>Materialise a full per-resource per-day used[] array from
        /// a sparse snapshot response.</summary>
        public static Dictionary<Guid, short[]> ExpandSparseToDense(
            SnapshotResponseDto snapshot, Guid[] resourceIds)
        {
            // Each requested id gets a zero-filled array of DayCount entries, and a repeated id
            // keeps one entry. Example: DayCount 3 and a row with DayIndexes [0,2,5], UsedValues
            // [4,7,9] give [4,0,7], with index 5 dropped as out of range.
            var dict = new Dictionary<Guid, short[]>(resourceIds.Length);
            foreach (var id in resourceIds)
                dict[id] = new short[snapshot.DayCount];

            foreach (var row in snapshot.Usage.Rows)
            {
                // Rows for resources not in resourceIds are dropped, and only pairs present in
                // both arrays are read.
                if (!dict.TryGetValue(row.ResourceId, out var arr)) continue;
                int n = Math.Min(row.DayIndexes.Length, row.UsedValues.Length);
                for (int k = 0; k < n; k++)
                {
                    int idx = row.DayIndexes[k];
                    // The uint cast turns a negative index into a large value, so one comparison
                    // rejects both ends; a repeated day index overwrites the earlier value.
                    if ((uint)idx < (uint)arr.Length)
                        arr[idx] = row.UsedValues[k];
                }
            }
            return dict;
        }

        public async ValueTask DisposeAsync()
        {
            if (_hub is not null)
            {
                try { await _hub.DisposeAsync().ConfigureAwait(false); }
                catch { /* swallow */ }
            }
        }
    }
}
