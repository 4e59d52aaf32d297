// Stand-ins for Xamarin.Essentials Browser, Launcher, PhoneDialer, Email, Clipboard and Share on the
// phone stand-in: the phone has no other apps, so each call shows one line on its screen saying what
// would have been opened, dialled, written, copied or shared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(Uri uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        /// <summary>
        /// The launch mode is ignored: every mode shows the same line.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Aparelho.Mostrar("[navegador] " + (uri ?? throw new ArgumentNullException(nameof(uri))).OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Aparelho.Mostrar("[abrir] " + (uri ?? throw new ArgumentNullException(nameof(uri))).OriginalString);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Aparelho.Mostrar("[discador] " + number);
        }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            // Only recipients and subject are shown; Body is not used.
            Aparelho.Mostrar($"[e-mail] para {string.Join(", ", message.To ?? new List<string>())}: {message.Subject}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Clipboard
    {
        private static string texto;

        public static bool HasText => !string.IsNullOrEmpty(texto);

        public static Task SetTextAsync(string text)
        {
            texto = text;
            Aparelho.Mostrar("[área de transferência] " + text);
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(texto);
    }

    public static class Share
    {
        public static Task RequestAsync(string text, string title) => RequestAsync(new ShareTextRequest(text, title));

        public static Task RequestAsync(ShareTextRequest request)
        {
            // Title is ignored here, and each non-empty part is joined with a space.
            var partes = new[] { request.Subject, request.Text, request.Uri }.Where(parte => !string.IsNullOrEmpty(parte));
            Aparelho.Mostrar("[compartilhar] " + string.Join(" ", partes));
            return Task.CompletedTask;
        }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public ShareTextRequest()
        {
        }

        public ShareTextRequest(string text)
        {
            Text = text;
        }

        public ShareTextRequest(string text, string title) : this(text)
        {
            Title = title;
        }

        public string Subject { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }
}
