/*
 * Declares a three-value playback color mode enum in the LEGO namespace.
 */
namespace LEGO
{
    public enum PlaybackColorMode { Original, Shifted, Obfuscated };
}
