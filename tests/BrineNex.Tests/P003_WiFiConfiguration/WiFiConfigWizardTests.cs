/*
 * Drives the Wi-Fi configuration wizard end to end and tests several of its steps and helpers.
 * Fakes stand in for the Wi-Fi radio, the gateway configuration download, geolocation, settings,
 * texts and the remote proxies. The fakes live in static fields that the static constructor
 * registers once through TestServices, so every test shares them and sets the fake state it needs
 * before acting. The main test walks from adding a product through scanning, network choice and
 * connection to plant data and gateway registration, using _WaitFor wherever steps advance on
 * background work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Wizards;
using Xunit;

namespace BrineNex.Tests.P003_WiFiConfiguration
{
    public class WiFiConfigWizardTests
    {
        private const string k_apSsid = "RemGwThermo";

        /// <summary>
        /// Static and shared, so flags set by one test stay set for the tests that run after it.
        /// </summary>
        private static readonly FakeWiFiManager ms_wiFi = new FakeWiFiManager(k_apSsid) { ScanDelay = 1 };
        private static readonly FakeWiFiConfigManager ms_config = new FakeWiFiConfigManager();
        private static readonly Doubles ms_doubles = new Doubles();
        /// <summary>
        /// Maps each service interface to the fake that answers it. One Doubles object covers five
        /// interfaces, and the text provider is a proxy built from TextNames.
        /// </summary>
        private static readonly Dictionary<Type, object> ms_services = new Dictionary<Type, object>
        {
            { typeof(IWiFiManager), ms_wiFi },
            { typeof(IWiFiConfigManager), ms_config },
            { typeof(IGeolocationService), new MockGeolocationService().WithPosition(new GpsCoords(45.46, 9.19)) },
            { typeof(IWiFiConfigSettings), ms_doubles },
            { typeof(IGeonameProxyAdapter), ms_doubles },
            { typeof(IGwRegistrationProxyAdapter), ms_doubles },
            { typeof(ITextEncodingProvider), ms_doubles },
            { typeof(IClock), ms_doubles },
            { typeof(IWiFiConfigTextProvider), DispatchProxy.Create<IWiFiConfigTextProvider, TextNames>() },
        };

        static WiFiConfigWizardTests()
        {
            TestServices.Add(ms_services);
        }

        /// <summary>
        /// Answer of a REM3 gateway: two networks (the stronger one second), DHCP on, WPA2.
        /// </summary>
        private static WiFiConfig _GatewayConfig()
        {
            var config = new WiFiConfig { GatewaySerial = "A1B2C3D4E5F6", Key = "k", FamilyName = "REM3", GatewayMacAddress = "665544332239", RssiList = new List<double> { -70, -40 } };
            config.Ssid.AddOption("neighbour").AddOption("home").SetValue("home");
            config.AuthList = new List<eWiFiAuth> { eWiFiAuth.Wpa2, eWiFiAuth.Wpa2 };
            config.Dhcp.Value = eWiFiDhcp.On;
            return config;
        }

        /// <summary>
        /// Polls every 50 ms up to 200 times, about 10 s, and then asserts the type, so a step that
        /// never arrives fails with a type mismatch instead of hanging.
        /// </summary>
        private static async Task<T> _WaitFor<T>(Wizard wizard) where T : class, IWizStep
        {
            for (var i = 0; i < 200 && !(wizard.CurrentStep is T); i++)
            {
                await Task.Delay(50);
            }
            Assert.IsType<T>(wizard.CurrentStep);
            return (T)wizard.CurrentStep;
        }

        [Fact]
        public async Task Wizard_FromAddProduct_ThroughNetworkChoiceAndConnection_RegistersGateway()
        {
            // The fake flags are set before Start so the background scan and download already see
            // them.
            WiFiConfigWizard.Create(() => new WizardContext(), false, false);
            ms_wiFi.ConnectionToAccessPointSucceeded = true;
            ms_config.MockConfig = _GatewayConfig();
            ms_config.DownloadSucceeded = true;
            var wizard = WiFiConfigWizard.Current;
            IList<WizStepModel> finished = null;
            wizard.Finished += (s, e) => finished = e.Value;
            wizard.Start();

            var addProduct = (AddProductStep)wizard.CurrentStep;
            addProduct.Model.ConnectProduct.Execute();
            wizard.Back.Execute();
            Assert.Same(addProduct, wizard.CurrentStep);
            addProduct.Model.ConnectProduct.Execute();
            // Two Next steps lead from the product choice to the access point scan.
            wizard.CurrentStep.Model.Next.Execute();
            wizard.CurrentStep.Model.Next.Execute();
            Assert.IsType<ScanningForApStep>(wizard.CurrentStep);

            var found = await _WaitFor<WifiFoundStep>(wizard);
            // The gateway answer lists neighbour first at -70 and home at -40, so the wizard
            // orders the networks strongest first.
            Assert.Equal(new[] { "home", "neighbour" }, found.Model.NetworkList.Value.Select(x => x.Ssid));
            Assert.Equal("home", found.Model.SelectedSSID.Value);
            wizard.Back.Evaluate();
            Assert.False(wizard.Back.Enabled.Value); // no way back once the gateway's networks are read
            found.Model.WiFiPassword.Value = "secret-password";
            found.Model.Next.Execute();
            var connecting = Assert.IsType<WifiConnectingStep>(wizard.CurrentStep);
            Assert.Equal("home", connecting.Model.NewWiFiConfig.Ssid.Value);
            ms_wiFi.ConnectionToAccessPointSucceeded = false; // the gateway leaves its access point

            var plant = await _WaitFor<EnterPlantRegistrationStep>(wizard);
            Assert.Equal("A1B2C3D4E5F6", plant.Model.GatewaySerial.Value);
            plant.Model.Country.Value = "IT";
            plant.Model.Street.Value = "Via Roma 1";
            plant.Model.Latitude.Value = 45.46;
            plant.Model.Longitude.Value = 9.19;
            plant.Model.Nickname.Value = "Home";
            plant.Model.Next.Execute();
            Assert.IsType<GatewayRegistrationStep>(wizard.CurrentStep);

            var completed = await _WaitFor<CompletedGatewayRegistrationStep>(wizard);
            // Single requires exactly one registration; Requests is static, and only this test
            // reaches the registration step.
            var request = ms_doubles.Requests.Single();
            Assert.Equal("A1B2C3D4E5F6", request.Serial);
            Assert.Equal("665544332239", request.MacAddress);
            Assert.Equal(45.46, request.GmapsData.Latitude);
            completed.Model.Next.Execute();
            // Finished hands over the models of the steps taken, and the network choice must be
            // among them.
            Assert.Contains(finished, x => x is WifiFoundStep.StepModel);
        }

        [Theory]
        [InlineData("A1B2C3D4E5F6", true)]
        [InlineData("a1b2c3d4e5f6", true)]
        [InlineData("A1B2C3D4E5F", false)]
        [InlineData("A1B2-C3D4E5F6", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void GwSerialNumberValidator_AcceptsOnlyTwelveLettersOrDigits(string serial, bool valid)
        {
            // Accepts twelve characters, letters or digits in either case; a shorter serial, a
            // dash, an empty string or null is refused.
            Assert.Equal(valid, GwSerialNumberValidator.IsValid(serial));
        }

        [Fact]
        public void EnterProductSerialStep_RefusesWrongSerial()
        {
            var step = new EnterProductSerialStep();
            step.Model.GatewaySerial.Value = "123";
            Assert.False(step.Validate());
            // The message is the text provider's property name, since TextNames returns names as
            // texts.
            Assert.Equal("GatewaySerialIsInvalid", step.Model.UserMessage.Value.Message);
        }

        [Fact]
        public async Task WifiEnterHiddenNetworkStep_AcceptsOpenNetworkWithoutPassword()
        {
            ms_config.MockConfig = _GatewayConfig();
            ms_config.DownloadSucceeded = true;
            // Fills the fake with the gateway answer before the step is built; the address only
            // reaches the fake.
            await ms_config.Download("http://192.168.1.1/apconfig.xml");
            var step = new WifiEnterHiddenNetworkStep();
            step.Model.Ssid.Value = "attic";
            step.Model.Auth.Value = eWiFiAuth.Open;
            step.Model.Dhcp.Value = true;

            Assert.True(step.Validate());
            // An open network yields an empty password, not null.
            Assert.Equal(string.Empty, step.Model.ToWiFiConfig().Password);
        }

        [Fact]
        public void EnterPlantDataStep_ClearingTheCountryClearsTheCity()
        {
            var step = new EnterPlantDataStep();
            step.Model.Country.Value = new CountryItem("IT", "Italy", true, true);
            step.Model.City.Value = new GeonameItem(3173435, "Milano", false);

            step.Model.Country.Value = null;

            Assert.Null(step.Model.City.Value);
            Assert.False(step.Model.AddressVisible.Value);
        }

        [Theory]
        [InlineData("686f6d65", "home")]
        [InlineData("e5aeb6", "家")]
        [InlineData("not-hex", "not-hex")]
        public void WiFiConfig_DecodesHexEncodedSsidFromGateway(string ssid, string expected)
        {
            // Each pair of hex digits is one byte, the three bytes of the second case make one
            // character, and text that is not hex comes back unchanged.
            Assert.Equal(expected, new WiFiConfig().DecodeHexEncodedSsid(ssid));
        }

        /// <summary>
        /// Texts read as their own names.
        /// </summary>
        public class TextNames : DispatchProxy
        {
            /// <summary>
            /// Removes every "get_" from the called member's name, not only a leading one, so
            /// reading a property returns the property's own name.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.Name.Replace("get_", string.Empty);
        }

        private class Resolver : IDependencyResolver
        {
            /// <summary>
            /// Answers from the same table the tests register, with null for any type not in it and
            /// nothing at all for ResolveMany.
            /// </summary>
            public object Resolve(Type type) => ms_services.TryGetValue(type, out var value) ? value : null;
            public T Resolve<T>() => (T)Resolve(typeof(T));
            public IEnumerable<T> ResolveMany<T>() => Enumerable.Empty<T>();
        }

        private class Doubles : IWiFiConfigSettings, IGeonameProxyAdapter, IGwRegistrationProxyAdapter, ITextEncodingProvider, IClock
        {
            /// <summary>
            /// Every registration request is kept here for the main test to inspect.
            /// </summary>
            public readonly List<GwRegistrationRequestDTO> Requests = new List<GwRegistrationRequestDTO>();
            public string RemoteGwThermoAccessPointSsid => k_apSsid;
            /// <summary>
            /// Hands back UTF-8 in place of the GB2312 encoding the name asks for.
            /// </summary>
            public Encoding GetGb2312() => Encoding.UTF8;
            public DateTime UtcNow => DateTime.UtcNow;
            public DateTime Now => DateTime.Now;
            public bool IsInternetReachable() => true;

            public Task<IResultInfo<int>> Register(GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken)
            {
                Requests.Add(request);
                // Registration always succeeds with 0 and contacts no server.
                return Task.FromResult<IResultInfo<int>>(ResultInfo.Success(0));
            }

            /// <summary>
            /// The country list holds only the code IT.
            /// </summary>
            public Task<ResultInfo<List<CountryDTO>>> Countries(CancellationToken cancellationToken) =>
                Task.FromResult(ResultInfo.Success(new List<CountryDTO> { new CountryDTO { Code = "IT" } }));
            public Task<ResultInfo<GeonameListDTO>> Admin1Divisions(string countryCode, CancellationToken cancellationToken) => null;
            public Task<ResultInfo<GeonameListDTO>> ChildDivisions(long geonameId, CancellationToken cancellationToken) => null;
            public Task<ResultInfo<GeonameListDTO>> DescendantCities(long geonameId, CancellationToken cancellationToken) => null;
            public Task<ResultInfo<ReverseGeocodingResultDTO>> FromGpsCoords(double latitude, double longitude, CancellationToken cancellationToken) => null;
            public Task<ResultInfo<GeonameHierarchyDTO>> HierarchyFromGpsCoords(double latitude, double longitude, CancellationToken cancellationToken) => null;
        }
    }
}
