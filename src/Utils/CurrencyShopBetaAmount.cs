/*
 * Scales a shop reward by player level: origValue is multiplied by the level rounded up to a
 * multiple of 5, raised to a per-currency exponent taken from Constants. Only Gold, HeroStone and
 * Prestige are accepted; any other currency throws.
 */
using System;
using DalleMex.Game;
// ReSharper disable once CheckNamespace
namespace Utils
{
    public static class CurrencyShopBetaAmount
    {
        public static long GetBetaAmount(int rewardTypeInt, double origValue, IGameContext gameContext)
        {
            double currentLevel = gameContext.PlayerModelReadOnly.GetLevel();

            // The int is cast without any check, so values outside these three currencies reach
            // the default case and throw.
            var rewardType = (GameCurrency) rewardTypeInt;

            double exponent = 2;
            switch (rewardType)
            {
                case GameCurrency.Gold:
                    exponent = Constants.Instance.offer_exponent_gold;
                    break;
                case GameCurrency.HeroStone:
                    exponent = Constants.Instance.offer_exponent_hs;
                    break;
                case GameCurrency.Prestige:
                    exponent = Constants.Instance.offer_exponent_prestige;
                    break;
                default:
                    throw new Exception("Don't use beta amount with: " + rewardType);
            }

            // For example, level 7 gives ceiling(1.4) × 5 = 10; with exponent 2 and origValue 3,
            // the result is 3 × 100 = 300. Level 0 gives 0 for any positive exponent.
            double betaAmount = origValue * Math.Pow(Math.Ceiling(currentLevel/5f) * 5, exponent);

            // The cast truncates toward zero and drops any fraction.
            return (long) betaAmount;
        }
    }
}
