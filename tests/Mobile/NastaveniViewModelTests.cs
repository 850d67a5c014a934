/*
 * Saves the settings through one NastaveniViewModel and checks that a new one built over the same
 * in-memory store reads them back and counts as fully set.
 */
using System.Collections.Generic;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Torravio.Tests.Mobile
{
    [Collection("SupervisorCore")]
    public class NastaveniViewModelTests
    {
        [Fact]
        public void SavedSettingsAreThereAtTheNextStart()
        {
            Forms.Init(null, null);
            var store = new MemoryPreferences();
            DependencyService.RegisterSingleton<IPreferencesService>(store);

            var first = new NastaveniViewModel();
            // A fresh store holds nothing, so the first model is not fully set.
            Assert.False(first.JeVseNastaveno);
            first.Databaze = "Sklad";
            first.Uzivatel = "novak";
            first.API = "http://127.0.0.1:5080";
            first.Firma = "Terminal 1";
            first.UlozitCommand.Execute(null);

            var next = new NastaveniViewModel();
            Assert.True(next.JeVseNastaveno);
            Assert.Equal("http://127.0.0.1:5080", next.API);
            Assert.Equal("novak", next.Uzivatel);
            Assert.Equal("Terminal 1", next.Firma);
            // The PIN is never set here, yet the next model is expected to report 1111.
            Assert.Equal("1111", next.PIN);
        }
    }
}
