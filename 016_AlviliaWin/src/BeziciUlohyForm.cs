/*
 * Shows a live grid of PozadavekNaAutomat requests that are still running or ended within the last
 * 60 seconds. The constructor binds the grid to the BindingList Data and starts a loop that calls
 * UpdateData about once a second. The loop runs until its token is cancelled by StopRefresh, by
 * the Disposed handler or by Dispose. UpdateData merges fresh rows into the existing objects by
 * Id, so rows change in place instead of being rebuilt. The button column sends a stop request for
 * the focused row's Id.
 */
using Torravio.Framework;
using DevExpress.Data.Linq;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class BeziciUlohyForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Serializes swapping _cts; StartRefresh calls StopRefresh while holding it, which works
        /// because Monitor locks are reentrant.
        /// </summary>
        private object Lock = new object();
        /// <summary>
        /// Cancelled on Disposed; the refresh loop listens to _cts instead.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public BeziciUlohyForm()
        {
            InitializeComponent();
            // Data must exist before StartRefresh, since UpdateData reads and edits it.
            this.gridControl1.DataSource = Data = new BindingList<BeziciUlohaDTO>();
            this.cancellationTokenSource = new System.Threading.CancellationTokenSource();
            this.Disposed += BeziciUlohyForm_Disposed;
            StartRefresh();
        }

        private void BeziciUlohyForm_Disposed(object sender, EventArgs e)
        {
            StopRefresh();
            this.cancellationTokenSource.Cancel();
        }

        public BindingList<BeziciUlohaDTO> Data { get; set; }

        private async void simpleButton1_Click(object sender, EventArgs e)
        {

        }

        private CancellationTokenSource _cts;
        // Metoda pro spuštění obnovování
        public void StartRefresh()
        {
            lock (Lock)
            {
                StopRefresh(); // Zastaví pokud už běží
                _cts = new CancellationTokenSource();
                // Not awaited: the loop runs on its own and catches its own exceptions.
                RefreshLoopAsync(_cts.Token);
            }
        }

        // Metoda pro zastavení
        public void StopRefresh()
        {
            // Cancels only; the source is disposed in Dispose. Exceptions from Cancel are
            // swallowed, so repeated calls do not throw.
            lock (Lock)
                try { _cts?.Cancel(); } catch { }
        }

        private async Task RefreshLoopAsync(CancellationToken cancellationToken)
        {
            try
            {
                int waitingInterval = 1000;
                while (!cancellationToken.IsCancellationRequested)
                {
                    using (Session s = SupervisorCore.GetSession())
                    {
                        s.LockingOption = DevExpress.Xpo.LockingOption.Optimistic;
                        try
                        {
                            // A cancelled delay lands in the first catch, and the loop test then
                            // sees the token and exits.
                            await UpdateData(cancellationToken);
                            await Task.Delay(waitingInterval, cancellationToken);
                        }
                        catch (TaskCanceledException)
                        {
                            continue;
                        }
                        catch (Exception ex)
                        {
                            // Other failures are logged and the loop goes on after the
                            // one-second wait.
                            Torravio.Framework.SupervisorCore.LogException(ex, LogSeverityEnum.Notice);
                            // Cancellation during this wait is swallowed so the while test ends
                            // the loop.
                            try { await Task.Delay(waitingInterval, cancellationToken); } catch (TaskCanceledException) { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.LogException(ex, LogSeverityEnum.Notice);
            }
        }

        public async Task UpdateData(CancellationToken cancellation = default)
        {
            using (Session ses = SupervisorCore.GetSession())
            {
                // Keeps unfinished requests and those that ended within the last 60 seconds: one
                // ended 30 seconds ago is listed, one ended 70 seconds ago is dropped.
                DateTime view = DateTime.Now.AddSeconds(-60);
                var data = ses.Query<Alvilia.Aplikace.PozadavekNaAutomat>()
                    .Where(x => x.Konec == null || x.Konec > view)
                    .Select(x =>
                        new BeziciUlohaDTO() { Datum = x.Datum, Hlaska = x.PrubehHlaska, Konec = x.Konec, Zacatek = x.Zacatek, Done = x.PrubehZpracovano ?? 0, Todo = x.PrubehKZpracovani ?? 0, Id = x.Oid, Uloha = x.Uloha, Skupina = x.Skupina }).ToArray().ToDictionary(x => x.Id);
                // Iterates a copy because Data is changed inside the loop; Datum and Uloha are not
                // refreshed for existing rows.
                foreach (var item in Data.ToArray())
                {
                    if (data.TryGetValue(item.Id, out var newItem))
                    {
                        item.Done = newItem.Done;
                        item.Todo = newItem.Todo;
                        item.Hlaska = newItem.Hlaska;
                        item.Zacatek = newItem.Zacatek;
                        item.Konec = newItem.Konec;
                        item.Skupina = newItem.Skupina;
                        // Removing matched Ids leaves only new requests in data for the add step
                        // below.
                        data.Remove(item.Id);
                    }
                    else
                    {
                        Data.Remove(item);
                    }
                }
                // New rows are appended; the grid's ascending sort on Id orders them.
                foreach(var item in data)
                    Data.Add(item.Value);
            }
        }

        private async void simpleButton2_Click(object sender, EventArgs e)
        {

        }

        private async void repositoryItemButtonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Acts on the focused row.
            if(gridView1.GetFocusedRow() is BeziciUlohaDTO dt)
            {
                try
                {
                    using(HttpClient cl= new HttpClient())
                    {
                        // The response is not inspected; only an exception from the request is
                        // shown to the user.
                        var res = await cl.GetAsync($"https://localhost:7291/api/StopJob?oid={dt.Id}");

                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
            }
        }
    }
}
