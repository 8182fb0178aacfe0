/*
 * Three values that say when a button is enabled: always, only in play mode, or only outside play
 * mode.
 */
namespace EasyButtons {
    public enum ButtonMode {
        AlwaysEnabled,
        EnabledInPlayMode,
        DisabledInPlayMode
    }
}
