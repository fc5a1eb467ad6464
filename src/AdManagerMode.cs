/// <summary>
/// Bit flags for ad kinds, each in its own bit so they combine.
/// </summary>
public static class AdManagerMode {
    public const int Banner = (1 << 0);   // 1
    public const int Interstitial = (1 << 4); // 16
    public const int Video = (1 << 8);       // 256
}
