/*
 * Draws repeatable random numbers whose state lives in the seed model, keyed by seed type and type
 * id. The generator starts from the stored seed, and each draw writes the advanced seed back, so
 * later instances with the same key continue the same sequence.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Game
{
public class RandomGeneratorModel
{
    private readonly SeedType _seedType;
    private readonly int _typeId;

    private readonly SeedModel _seedModel;
    private readonly IRandom _randomGenerator;

    public RandomGeneratorModel(SeedModel seedModel, SeedType seedType, int typeId = 0)
    {
        _seedType = seedType;
        _typeId = typeId;

        _seedModel = seedModel;
        _randomGenerator = new ParkMillerRandomGenerator(1);

        _randomGenerator.Seed = _seedModel.GetSeed(_seedType, int.MaxValue, _typeId);
    }

    public int GetRandomInt(int min, int max)
    {
        int result = _randomGenerator.Int(min, max);
        _seedModel.SetSeed(_seedType, _typeId, _randomGenerator.Seed);
        return result;
    }

    /// <summary>
    /// Chance is out of 10000; 0 and 10000 are answered without a draw and leave the seed
    /// unchanged. Otherwise a chance of 2500 succeeds when the shifted draw is at most 2500.
    /// </summary>
    public bool GetRandomChance(int chance)
    {
        if (chance == 0)
        {
            return false;
        }

        if (chance == 10000)
        {
            return true;
        }

        int num = (this.GetRandomInt(0, 10000) + 1);
        return num <= chance;
    }

    /// <summary>
    /// With weights 1 and 3 the running sums are 1 and 4, so a draw of 0 picks index 0 and draws 1
    /// to 3 pick index 1; a draw not below the total logs an error and returns 0.
    /// </summary>
    public int RandomIndexByWeights(List<int> weights)
    {
        int sum = 0;
        for (int index = 0; index < weights.Count; index++)
        {
            sum += weights[index];
        }

        int random = GetRandomInt(0, sum);
        sum = 0;
        for (int index = 0; index < weights.Count; index++)
        {
            sum += weights[index];
            if (random < sum)
            {
                return index;
            }
        }

        Log.Error("Unknow error");
        return 0;
    }
}
}
