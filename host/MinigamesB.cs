using UnityEngine;

public static partial class Scenes
{
    static FishingGameHandler FishingGame(GameParts parts, out GameObject props) => Minigame<FishingGameHandler>(parts, "FishingGame", out props);
    static DivingGameHandler DivingGame(GameParts parts, out GameObject props) => Minigame<DivingGameHandler>(parts, "DivingGame", out props);
    static SkiingGameHandler SkiingGame(GameParts parts, out GameObject props) => Minigame<SkiingGameHandler>(parts, "SkiingGame", out props);
    static SolitaireGameHandler SolitaireGame(GameParts parts, out GameObject props) => Minigame<SolitaireGameHandler>(parts, "SolitaireGame", out props);

    static CoinGameHandler CoinGame(GameParts parts, out GameObject props)
    {
        CoinGameHandler coin = Minigame<CoinGameHandler>(parts, "CoinGame", out props);
        coin.gameObject.SetActive(true);
        props.SetActive(true);
        return coin;
    }
}
