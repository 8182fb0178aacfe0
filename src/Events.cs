/// <summary>
/// Holds game event names as string constants, each equal to its field name, so senders and
/// listeners share one spelling instead of repeating literals.
/// </summary>
public class Events
{
    public const string OnPlayerDied = "OnPlayerDied";
    public const string OnPlayerMoved = "OnPlayerMoved";
    public const string OnEnemyCollided = "OnEnemyCollided";
    public const string OnGameEnded = "OnGameEnded";
    public const string OnDiamondCollected = "OnDiamondCollected";
    public const string OnCoinCollected = "OnCoinCollected";
    public const string OnUIUpdated = "OnUIUpdated";
    public const string OnChestCollided = "OnChestCollided";
}
