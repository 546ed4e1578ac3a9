/*
 * Turns a BotCombinations blueprint into a fixed number of concrete BotCombination objects and
 * hands the finished list to listeners through CombinationsCreated. The blueprint holds candidate
 * hero lists and weapon specifier lists for each slot. Init stores its inputs, creates empty
 * combinations, then calls Generate for each index in turn. Generate picks a hero for each of six
 * slots per side, then picks a weapon for each slot based on that hero's profession. Every draw
 * comes from one MRandom that Init creates with seed 0, so the same blueprint and count give the
 * same combinations.
 */
using System;
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;
using Random = UnityEngine.Random;
using ProfessionType = DalleMex.Game.ProfessionType;

public class BotGenerator : MonoBehaviour
{
    private int _totalCombinations;
    private BotCombinations _blueprint;
    private List<BotCombination> _combinations;

    private HeroDefModel _heroDefModel;
    private MRandom _random;
    /// <summary>
    /// Dispatched once, at the end of Init, with the complete list.
    /// </summary>
    public Signal<List<BotCombination>> CombinationsCreated = new Signal<List<BotCombination>>();
    /// <summary>
    /// Supplies the list of valid weapon ids and the weapon definitions used to read quality and
    /// profession.
    /// </summary>
    private BotCombinator _botCombinator;

    public void Init(BotCombinations botCombinations,
        int totalCombinations,
        PresentationContext presentationContext,
        BotCombinator botCombinator)
    {
        _blueprint = botCombinations;
        _totalCombinations = totalCombinations;
        _heroDefModel = presentationContext.GameContext.DefinitionsModel.HeroDefModel;
        _botCombinator = botCombinator;
        // A new generator is made on every Init, so calling Init again replays the same draws.
        _random = new MRandom {Seed = 0};
        //prepare
        _combinations = new List<BotCombination>(_totalCombinations);
        for (int i = 0; i < _totalCombinations; i++)
        {
            _combinations.Add(new BotCombination());
        }


        //start generation
        //sequential so the seeded generator yields reproducible results
        for (int i = 0; i < _totalCombinations; i++) Generate(i);


        // The loop finishes every combination before dispatch, so listeners receive fully
        // generated combinations.
        CombinationsCreated.Dispatch(_combinations);
    }

    private void Generate(int index)
    {
        BotCombination combination = _combinations[index];
        // The id is the list position as text, for example "0" for the first combination.
        combination.id = index.ToString();

        // Array sizes follow the blueprint counts, but the loops below fill indices 0 to 5. A
        // blueprint list with fewer than six entries throws when indexed, and one with more leaves
        // trailing null entries.
        combination.Left = new string[_blueprint.Left.Count];
        combination.Right = new string[_blueprint.Right.Count];
        combination.LeftWeapon = new string[_blueprint.LeftWeapon.Count];
        combination.RightWeapon = new string[_blueprint.RightWeapon.Count];

        combination.LeftLevel = _blueprint.LeftLevel;
        combination.RightLevel = _blueprint.RightLevel;

        //left
        int team = 6;
        // All hero draws for both sides come before any weapon draw. Reordering these loops
        // changes every later draw and therefore every generated combination.
        for (int i = 0; i < team; i++)
        {
            List<string> champions = _blueprint.Left[i];
            // Int(0, Count) yields an index into the slot's candidate list. The list therefore
            // needs at least one entry.
            combination.Left[i] = champions[_random.Int(0, champions.Count)];
        }

        //right
        team = 6;
        for (int i = 0; i < team; i++)
        {
            List<string> champions = _blueprint.Right[i];
            combination.Right[i] = champions[_random.Int(0, champions.Count)];
        }


        //left weapon
        team = 6;
        // Weapons are chosen after the heroes because the valid weapons depend on the chosen
        // hero's profession.
        for (int i = 0; i < team; i++)
        {
            List<string> weapons = _blueprint.LeftWeapon[i];
            string leftId = combination.Left[i];
            // The hero id comes from the blueprint slot lists, so the definition lookup sees
            // exactly the strings BotCombinator put there.
            HeroDefData heroDefData = _heroDefModel.GetDefinition(leftId);
            ProfessionType professionType = heroDefData.ProfessionType;
            // The lookup throws if the profession has no entry. BotCombinator creates an entry for
            // each of its four professions.
            List<string> weaponForProfession = _blueprint.WeaponsForProfession[professionType];
            // The kind of specifier is decided by its first entry. A single entry is tested in
            // order as the word Random, then an exact weapon id, then a quality name.
            if (weapons.Count == 1)
            {
                if (weapons[0] == "Random")
                {
                    // Random ignores quality and draws from every weapon listed for the hero's
                    // profession.
                    string randomWeapon = weaponForProfession[_random.Int(0, weaponForProfession.Count)];
                    combination.LeftWeapon[i] = randomWeapon;
                }
                else if (_botCombinator._allWeaponIds.Contains(weapons[0]))
                {
                    // An exact id is used as given, without checking that its profession matches
                    // the hero.
                    combination.LeftWeapon[i] = weapons[0];
                }
                else
                {
                    //try parse quality
                    QualityType qualityType = weapons[0].ToEnum<QualityType>();
                    // The candidates are the profession's weapons whose quality equals the parsed
                    // one. A string that is neither an id nor a quality name has already thrown in
                    // ToEnum.
                    List<string> criteriaCoincidenceWeapons = new List<string>();
                    for (int j = 0; j < weaponForProfession.Count; j++)
                    {
                        string weaponId = weaponForProfession[j];
                        WeaponDefData weaponDefData = _botCombinator._weaponDefDatas[weaponId];
                        if (weaponDefData.QualityType == qualityType)
                        {
                            criteriaCoincidenceWeapons.Add(weaponId);
                        }
                    }

                    if (criteriaCoincidenceWeapons.Count == 0)
                    {
                        // Thrown when the hero's profession has no weapon of the requested
                        // quality.
                        throw new Exception("No valid quality weapon");
                    }

                    combination.LeftWeapon[i] =
                        criteriaCoincidenceWeapons[_random.Int(0, criteriaCoincidenceWeapons.Count)];
                }
            }
            else
            {
                //more than 1
                if (_botCombinator._allWeaponIds.Contains(weapons[0]))
                {
                    //ids
                    List<string> copiedWeapons = new List<string>();
                    // The loop draws without replacement from a copy, so the blueprint list is
                    // left untouched.
                    copiedWeapons.AddRange(weapons);
                    string goodWeaponId = string.Empty;
                    // Each rejected id is removed, so every id is tried at most once, and the
                    // first drawn id whose profession matches wins. Example: with [A (Mage), B
                    // (Warrior)] for a Warrior hero, drawing A removes it, and B is then the only
                    // choice.
                    while (copiedWeapons.Count > 0)
                    {
                        string randomId = copiedWeapons[_random.Int(0, copiedWeapons.Count)];
                        WeaponDefData weaponDefData = _botCombinator._weaponDefDatas[randomId];
                        if (weaponDefData.ProfessionType == professionType)
                        {
                            goodWeaponId = randomId;
                            break;
                        }
                        copiedWeapons.Remove(randomId);
                    }

                    // Reached when no listed id fits the hero's profession.
                    if (string.IsNullOrEmpty(goodWeaponId))
                    {
                        throw new Exception("Invalid weapon profession");
                    }
                    combination.LeftWeapon[i] = goodWeaponId;
                }
                else
                {
                    //qualities
                    List<string> combineWeapons = new List<string>();
                    // Weapons matching any listed quality are pooled. A quality listed twice adds
                    // its weapons twice, which doubles their weight in the draw.
                    foreach (var qualityString in weapons)
                    {
                        QualityType qualityType = qualityString.ToEnum<QualityType>();
                        foreach (var weaponId in weaponForProfession)
                        {
                            WeaponDefData weaponDefData = _botCombinator._weaponDefDatas[weaponId];
                            if (weaponDefData.QualityType == qualityType)
                            {
                                combineWeapons.Add(weaponId);
                            }
                        }    
                    }

                    // An empty pool means none of the listed qualities exists for this profession.
                    if (combineWeapons.Count == 0)
                    {
                        throw new Exception("No valid quality weapon");
                    }

                    combination.LeftWeapon[i] = combineWeapons[_random.Int(0, combineWeapons.Count)];
                }
            }
        }

        //right weapon
        team = 6;
        // The right side follows exactly the same rules as the left weapon loop, using the right
        // heroes and specifiers.
        for (int i = 0; i < team; i++)
        {
            List<string> weapons = _blueprint.RightWeapon[i];
            string rightId = combination.Right[i];
            HeroDefData heroDefData = _heroDefModel.GetDefinition(rightId);
            ProfessionType professionType = heroDefData.ProfessionType;
            List<string> weaponForProfession = _blueprint.WeaponsForProfession[professionType];
            // A single entry is handled as Random, an exact id, or a quality, as on the left.
            if (weapons.Count == 1)
            {
                if (weapons[0] == "Random")
                {
                    string randomWeapon = weaponForProfession[_random.Int(0, weaponForProfession.Count)];
                    combination.RightWeapon[i] = randomWeapon;
                }
                else if (_botCombinator._allWeaponIds.Contains(weapons[0]))
                {
                    combination.RightWeapon[i] = weapons[0];
                }
                else
                {
                    //try parse quality
                    QualityType qualityType = weapons[0].ToEnum<QualityType>();
                    List<string> criteriaCoincidenceWeapons = new List<string>();
                    for (int j = 0; j < weaponForProfession.Count; j++)
                    {
                        string weaponId = weaponForProfession[j];
                        WeaponDefData weaponDefData = _botCombinator._weaponDefDatas[weaponId];
                        if (weaponDefData.QualityType == qualityType)
                        {
                            criteriaCoincidenceWeapons.Add(weaponId);
                        }
                    }

                    if (criteriaCoincidenceWeapons.Count == 0)
                    {
                        throw new Exception("No valid quality weapon");
                    }

                    combination.RightWeapon[i] =
                        criteriaCoincidenceWeapons[_random.Int(0, criteriaCoincidenceWeapons.Count)];
                }
            }
            else
            {
                //more than 1
                if (_botCombinator._allWeaponIds.Contains(weapons[0]))
                {
                    //ids
                    List<string> copiedWeapons = new List<string>();
                    copiedWeapons.AddRange(weapons);
                    string goodWeaponId = string.Empty;
                    while (copiedWeapons.Count > 0)
                    {
                        string randomId = copiedWeapons[_random.Int(0, copiedWeapons.Count)];
                        WeaponDefData weaponDefData = _botCombinator._weaponDefDatas[randomId];
                        // Profession matching is the same draw without replacement as on the left.
                        if (weaponDefData.ProfessionType == professionType)
                        {
                            goodWeaponId = randomId;
                            break;
                        }
                        copiedWeapons.Remove(randomId);
                    }

                    if (string.IsNullOrEmpty(goodWeaponId))
                    {
                        throw new Exception("Invalid weapon profession");
                    }
                    combination.RightWeapon[i] = goodWeaponId;
                }
                else
                {
                    //qualities
                    List<string> combineWeapons = new List<string>();
                    // Qualities are pooled the same way as on the left, with duplicates adding
                    // weight.
                    foreach (var qualityString in weapons)
                    {
                        QualityType qualityType = qualityString.ToEnum<QualityType>();
                        foreach (var weaponId in weaponForProfession)
                        {
                            WeaponDefData weaponDefData = _botCombinator._weaponDefDatas[weaponId];
                            if (weaponDefData.QualityType == qualityType)
                            {
                                combineWeapons.Add(weaponId);
                            }
                        }
                    }

                    if (combineWeapons.Count == 0)
                    {
                        throw new Exception("No valid quality weapon");
                    }

                    // This is the last draw for the combination; the next Generate call continues
                    // the same generator.
                    combination.RightWeapon[i] = combineWeapons[_random.Int(0, combineWeapons.Count)];
                }
            }
        }
    }
}
