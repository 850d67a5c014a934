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
        class MemoryPreferences : IPreferencesService
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public string Get(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
            public void Set(string key, string value) => Values[key] = value;
        }

        [Fact]
        public void SavedSettingsAreThereAtTheNextStart()
        {
            Forms.Init(null, null);
            var store = new MemoryPreferences();
            DependencyService.RegisterSingleton<IPreferencesService>(store);

            var first = new NastaveniViewModel();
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
            Assert.Equal("1111", next.PIN);
        }
    }
}
