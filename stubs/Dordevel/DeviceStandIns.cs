// Stand-ins for the maker's native device plugins: the root check answers "not rooted" unless the setting
// GAME_ROOTED=1 makes the device a rooted one; the certificate fingerprint is empty, as on a device with no such plugin.
public static class CertificateSHA1Fingerprint
{
    public static string getCertificateSHA1Fingerprint() => "";
}

namespace Dordevel
{
    public static class RootChecker
    {
        public static bool IsRootedDevice() => System.Environment.GetEnvironmentVariable("GAME_ROOTED") == "1";
    }
}
