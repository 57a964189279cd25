/*
 * Resolves a GDGameMode row's four prize references into Prize objects once, at construction,
 * through the supplied Prizes.
 */
using UnityEngine;

public class GameMode
{
    private GDGameMode m_gameMode;

    public Prize perfectSetPrize;
    public Prize perfectMatchPrize;
    public Prize heightLinePrize;
    public Prize landingPrize;

    public GameMode(GDGameMode gameMode, Prizes prizes)
    {
        m_gameMode = gameMode;

        perfectSetPrize = prizes.Get(m_gameMode.perfectSetPrize);
        perfectMatchPrize = prizes.Get(m_gameMode.perfectMatchPrize);
        heightLinePrize = prizes.Get(m_gameMode.heightLinePrize);
        landingPrize = prizes.Get(m_gameMode.landingPrize);
    }
}
