// Stand-ins for Xamarin.Essentials DeviceInfo and AppInfo on the phone stand-in: an Android phone,
// running the app whose Application is current (its assembly name and version stand for the
// package's name and version).
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    /// <summary>
    /// Only Android and iOS exist here; Xamarin.Essentials' DevicePlatform also has others, such as
    /// UWP, and a Create factory.
    /// </summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string nome;

        private DevicePlatform(string nome)
        {
            this.nome = nome;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => nome == other.nome;

        public override bool Equals(object obj) => obj is DevicePlatform outra && Equals(outra);

        public override int GetHashCode() => nome?.GetHashCode() ?? 0;

        public override string ToString() => nome ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>
    /// Only Phone and Tablet exist here; the library's DeviceIdiom also has Desktop, TV and Watch.
    /// </summary>
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string nome;

        private DeviceIdiom(string nome)
        {
            this.nome = nome;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => nome == other.nome;

        public override bool Equals(object obj) => obj is DeviceIdiom outro && Equals(outro);

        public override int GetHashCode() => nome?.GetHashCode() ?? 0;

        public override string ToString() => nome ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    public static class AppInfo
    {
        private static AssemblyName Aplicativo =>
            (Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly()).GetName();

        public static string PackageName => Aplicativo.Name;

        public static string Name => Aplicativo.Name;

        public static string VersionString => Aplicativo.Version.ToString();
    }
}
