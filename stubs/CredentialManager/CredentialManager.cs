// Stand-in, for the net10.0 build only, for Meziantou.Framework.Win32.CredentialManager, whose calls
// need Windows' credential store (advapi32). The three calls the program makes, keeping the
// credentials in a file that only this user can read, under the ApplicationData folder. The Windows
// build uses the real package.
using System.Text.Json;

namespace Meziantou.Framework.Win32;

public enum CredentialPersistence
{
    Session = 1,
    LocalMachine,
    Enterprise,
}

public sealed record Credential(string ApplicationName, string? UserName, string? Password);

public static class CredentialManager
{
    private static string StorePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CredentialManager", "credentials.json");

    public static Credential? ReadCredential(string applicationName)
    {
        return Load().GetValueOrDefault(applicationName);
    }

    public static void WriteCredential(string applicationName, string userName, string secret, CredentialPersistence persistence)
    {
        var store = Load();
        store[applicationName] = new Credential(applicationName, userName, secret);
        Save(store);
    }

    public static void DeleteCredential(string applicationName)
    {
        var store = Load();
        if (store.Remove(applicationName))
            Save(store);
    }

    private static Dictionary<string, Credential> Load()
    {
        return File.Exists(StorePath)
            ? JsonSerializer.Deserialize<Dictionary<string, Credential>>(File.ReadAllText(StorePath)) ?? []
            : [];
    }

    private static void Save(Dictionary<string, Credential> store)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(StorePath)!);
        File.WriteAllText(StorePath, JsonSerializer.Serialize(store));
        File.SetUnixFileMode(StorePath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
    }
}
