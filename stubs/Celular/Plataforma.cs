// Phone stand-in: plays what Forms.Init does on an Android phone. It gives Xamarin.Forms its platform
// services (main thread, timers on the stand-in clock, font sizes, a plain text-size estimate for
// layout, hashes, the browser), the device's screen, the system styles, an in-memory store for
// Application.Properties and a ticker with animations off, so every animation ends at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Celular
{
    internal static class Plataforma
    {
        public static void Iniciar()
        {
            Device.PlatformServices = new ServicosDaPlataforma();
            Device.Info = new TelaDoAparelho();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, RecursosDoSistema>();
            DependencyService.Register<IDeserializer, PropriedadesEmMemoria>();
            Ticker.SetDefault(new TickerParado());
        }
    }

    internal sealed class ServicosDaPlataforma : IPlatformServices
    {
        public bool IsInvokeRequired => !Telefone.Linha.EstaNela;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This stub always answers Light, where a device follows its dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Telefone.Linha.Post(_ => action(), null);

        public Ticker CreateTicker() => new TickerParado();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Header: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var cliente = new HttpClient())
                return new MemoryStream(await cliente.GetByteArrayAsync(uri, cancellationToken));
        }

        /// <summary>
        /// Every path reads as missing and Open or Truncate fails, other modes giving a fresh empty
        /// stream, where a device's store keeps the app's files.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new ArmazenamentoVazio();

        /// <summary>
        /// No browser opens: the address only becomes a line among the screen's actions, if a
        /// screen exists.
        /// </summary>
        public void OpenUriAction(Uri uri) => Telefone.Tela?.Acao("[navegador] " + uri.OriginalString);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => Telefone.Tela?.Agendar(interval, callback);

        public void QuitApplication() => Telefone.Tela?.Acao("[aplicativo encerrado]");

        // A rough size from the text and font size, enough for Forms' layout to run.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string texto;
            switch (view)
            {
                case Label label: texto = label.FormattedText?.ToString() ?? label.Text; break;
                case Button botao: texto = botao.Text; break;
                case InputView campo: texto = campo.Text; break;
                case Picker picker: texto = picker.SelectedItem?.ToString() ?? picker.Title; break;
                default: return new SizeRequest(new Size(40, 40));
            }
            double fonte = view is Label rotulo ? rotulo.FontSize : 14;
            double largura = Math.Max(1, (texto ?? "").Length) * fonte * 0.55;
            double linhas = 1;
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && largura > widthConstraint)
            {
                linhas = Math.Ceiling(largura / widthConstraint);
                largura = widthConstraint;
            }
            double altura = linhas * fonte * 1.4 + (view is Label ? 0 : 20);
            return new SizeRequest(new Size(largura, altura), new Size(Math.Min(largura, fonte), fonte * 1.4));
        }
    }

    internal sealed class TelaDoAparelho : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    internal sealed class TickerParado : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    internal sealed class RecursosDoSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var recursos = new ResourceDictionary();
            foreach (var chave in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                recursos[chave] = new Style(typeof(Label));
            return recursos;
        }
    }

    internal sealed class PropriedadesEmMemoria : IDeserializer
    {
        /// <summary>
        /// Saved properties live in one static dictionary for the process, where Forms on a device
        /// writes them to the app's storage.
        /// </summary>
        private static IDictionary<string, object> guardadas = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(guardadas));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            guardadas = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }

    // The application's isolated storage starts empty; what is written is kept in memory only.
    internal sealed class ArmazenamentoVazio : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(false);

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(DateTimeOffset.MinValue);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            if (mode == FileMode.Open || mode == FileMode.Truncate)
                return Task.FromException<Stream>(new FileNotFoundException(path));
            return Task.FromResult<Stream>(new MemoryStream());
        }
    }
}
