/*
 * Runs one simulated bot-versus-bot fight and turns its outcome into CSV text. Init builds a
 * FightData from copied unit data for the combination's two teams, gives it a seed from a static
 * generator shared by all instances, and creates the Fight. Calculate runs that fight with the
 * configured time step, and PrepareResults then writes one fight line and one line per unit into
 * the public fields. The calls must come in that order, because Calculate and PrepareResults both
 * use the Fight that Init creates. The shared generator is seeded with 1, so the seeds handed out
 * depend only on the order in which Init calls take the lock.
 */
using System;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;
using Random = UnityEngine.Random;

public class BotFight
{
    private Fight _fight;
    private FightData _fightData;
    private BotCombination _botCombination;
    public string FightCsvLine;
    public string[] CatCsvLines;

    /// <summary>
    /// Static, so all instances draw from one sequence. The lock in Init is taken on this object.
    /// </summary>
    private static readonly MRandom RandomSeed;

    static BotFight()
    {
        RandomSeed = new MRandom {Seed = 1};
    }

    public BotFight()
    {
    }

    public bool IsInitialized { get; private set; }

    public void Init(int index, BotCombination botCombination, DefinitionsModel definitionsModel,
        PresentationContext presentationContext, System.Collections.Generic.Dictionary<string, UnitData> unitDatas)
    {
        int seed;
        // Bot runs its fights on several threads, so the shared generator gives one seed at a time.
        lock (RandomSeed)
        {
            // Each fight gets its own seed, and the fixed starting seed makes the whole batch
            // repeat for the same order of Init calls.
            seed = RandomSeed.Int(int.MinValue, int.MaxValue);
        }

        FightData fd = new FightData()
        {
            GettingHitEnergyGain = Constants.Instance.getting_hit_energy_gain,
            StartingEnergy = Constants.Instance.starting_energy,
            FightEndLastSkillDelay = Constants.Instance.fight_end_last_skill_delay,
            Id = "Bot " + index,
            Seed = seed,
        };

        //fill fd with data
        foreach (var buffDefData in definitionsModel.BuffsDefModel.GetDefinitions())
        {
            // Every buff definition is converted and added, whether or not a unit in this fight
            // uses it.
            fd.BuffDatas.Add(DalleMex.Presentation.FightUtils.BuffDefToBuffData(buffDefData));
        }

        fd.ElementBonuses = definitionsModel.ElementDefModel.GetElementBonusesString();

        for (int i = 0; i < botCombination.Left.Length; i++)
        {
            string leftUnit = botCombination.Left[i];
            // The indexer throws KeyNotFoundException for an id that unitDatas does not contain.
            // The entry is copied before it joins the team, so the fight gets its own object
            // rather than the dictionary's instance.
            UnitData leftUd = unitDatas[leftUnit].Copy();
            fd.Team0.Add(leftUd);
        }

        for (int i = 0; i < botCombination.Right.Length; i++)
        {
            string rightUnit = botCombination.Right[i];
            UnitData rightUd = unitDatas[rightUnit].Copy();
            fd.Team1.Add(rightUd);
        }
        

        _fightData = fd;
        _botCombination = botCombination;

        // The Fight is created only after fd is fully filled, and Calculate later reads the same
        // fd through _fightData.
        _fight = new Fight(fd);
        IsInitialized = true;
    }

    public void Calculate()
    {
        _fight.Calculate(Constants.Instance.fight_delta_time);

        // The failure flag is read from the FightData given to the Fight. A failed fight only logs
        // a warning, and PrepareResults can still run afterwards.
        if (_fightData.CalculateFailed)
        {
            Debug.LogWarning("Failed to calculate fight: " + _botCombination);
        }
        else
        {
        }
    }

    public void PrepareResults()
    {
        FightCsvLine = GetFightCsvLine();
        CatCsvLines = GetCatCsvLines();
    }

    private string GetFightCsvLine()
    {
        //long version
        FightData fd = _fight.FightData;
        // Columns are id, seed, win flag and update count, with no trailing comma. For example:
        // Bot 3,12345,True,840.
        string s = fd.Id + ",";
        s += fd.Seed + ",";
        s += fd.IsWon + ",";
        s += fd.UpdateCount;
        return s;
    }

    private string[] GetCatCsvLines()
    {
        FightData fd = _fight.FightData;
        string mid = fd.Id + ",";
        // The array holds one row per unit on both teams. index runs on through both loops, so
        // Team1 rows follow Team0 rows.
        string[] array = new string[fd.Team0.Count + fd.Team1.Count];
        int index = 0;
        //left team
        int length = fd.Team0.Count;
        for (int i = 0; i < length; i++)
        {
            UnitData unit = fd.Team0[i];
            string s = mid;
            // TRUE marks a left-team unit. A row looks like "Bot 3,TRUE,0,heroId,10,1,1,2500": id,
            // side, squad position, definition id, level, two constant 1 columns, then the unit's
            // Hp after the fight.
            s += "TRUE,";
            s += unit.SquadPositionIndex + ",";
            s += unit.DefId + ",";
            s += unit.Level + ",";
            s += "1,";
            s += "1,";
            s += unit.Hp;

            array[index++] = s;
        }

        //right team
        int length2 = fd.Team1.Count;
        for (int i = 0; i < length2; i++)
        {
            UnitData unit = fd.Team1[i];
            string s = mid;
            s += "FALSE,";
            s += unit.SquadPositionIndex + ",";
            s += unit.DefId + ",";
            s += unit.Level + ",";
            s += "1,";
            s += "1,";
            s += unit.Hp;

            array[index++] = s;
        }

        return array;
    }
}
