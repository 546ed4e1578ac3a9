/*
 * Turns heroes into quest candidates grouped by which of the quest's requirements each hero meets.
 * Prepare rebuilds the active requirements from the quest definition, giving each one bit in the
 * order stars, element, profession. It then files every hero under the resulting code and sorts
 * each group by descending power. GetCandidatesList flattens the groups in code order and reads
 * only what the last Prepare built.
 */
using System.Collections;
using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class CandidatesPreparer
    {
        /// <summary>
        /// Equals 2 to the power of the active requirement count, minus one, which is also the code
        /// of a hero who meets every active requirement.
        /// </summary>
        private int _numberOfRequirementCombinations;
        private readonly Dictionary<int, List<QuestCandidate>> _candidatesDict;

        private readonly StarsRequirement _starsRequirement;
        private readonly ElementRequirement _elementRequirement;
        private readonly ProfessionRequirement _professionRequirement;
        private readonly List<QuestRequirement> _requirements;

        public CandidatesPreparer()
        {
            _candidatesDict = new Dictionary<int, List<QuestCandidate>>();
            _requirements = new List<QuestRequirement>();
            _starsRequirement = new StarsRequirement();
            _elementRequirement = new ElementRequirement();
            _professionRequirement = new ProfessionRequirement();
        }

        public int NumberOfRequirementCombinations => _numberOfRequirementCombinations;

        /// <summary>
        /// The returned dictionary is the preparer's own instance and is emptied by the next call;
        /// its keys run from 0 to NumberOfRequirementCombinations, so every possible code has a
        /// list.
        /// </summary>
        public Dictionary<int, List<QuestCandidate>> Prepare(List<IHeroDataReadOnly> heroes,
            GuildQuestDefData questDefinition)
        {
            foreach (var keyValPair in _candidatesDict)
            {
                _candidatesDict[keyValPair.Key].Clear();
            }

            _candidatesDict.Clear();

            // Must run before the keys are created, since the key range depends on the requirement
            // count.
            PrepareRequirements(questDefinition);
            for (int i = 0; i <= _numberOfRequirementCombinations; i++)
            {
                _candidatesDict[i] = new List<QuestCandidate>();
            }


            // One BitArray, sized to the active requirements, is reused for all heroes; each call
            // overwrites every bit, so nothing carries over.
            BitArray bitArray = new BitArray(_requirements.Count);

            foreach (var hero in heroes)
            {
                int reqCode = GetFulfilledRequirementsCode(bitArray, hero);
                QuestCandidate cand = new QuestCandidate()
                {
                    Id = hero.InstId, Power = hero.Power, Stars = hero.GetStars(), RequirementsCode = reqCode
                };
                _candidatesDict[reqCode].Add(cand);
            }

            for (int i = 0; i <= _numberOfRequirementCombinations; i++)
            {
                _candidatesDict[i].Sort((x, y) => CandidatesCombinator.SortByPowerDescending(x, y));
            }


            return _candidatesDict;
        }

        public List<QuestCandidate> GetCandidatesList()
        {
            List<QuestCandidate> candidates = new List<QuestCandidate>();
            for (int i = 0; i <= _numberOfRequirementCombinations; i++)
            {
                foreach (var candidate in _candidatesDict[i])
                {
                    candidates.Add(candidate);
                }
            }

            return candidates;
        }

        /// <summary>
        /// Copies the bits into one int with bit 0 as the lowest bit; at most three active
        /// requirements always fit.
        /// </summary>
        private int GetIntFromBitArray(BitArray bitArray)
        {
            var array = new int[1];
            bitArray.CopyTo(array, 0);
            return array[0];
        }

        /// <summary>
        /// Bit positions follow the order of _requirements, so they shift when a requirement is
        /// absent. Example: with only element and profession active, a hero meeting just profession
        /// gets code 2.
        /// </summary>
        private int GetFulfilledRequirementsCode(BitArray bitArray, IHeroDataReadOnly hero)
        {
            int code = 0;
            int index = 0;
            foreach (var requirements in _requirements)
            {
                bitArray[index] = requirements.IsFulfilled(hero);
                index++;
            }

            return GetIntFromBitArray(bitArray);
        }

        private void PrepareRequirements(GuildQuestDefData questDefinition)
        {
            _requirements.Clear();

            if (questDefinition.stars > 0)
            {
                _starsRequirement.SetDefinition(questDefinition);
                _requirements.Add(_starsRequirement);
            }

            if (!string.IsNullOrEmpty(questDefinition.element))
            {
                _elementRequirement.SetDefinition(questDefinition);
                _requirements.Add(_elementRequirement);
            }

            if (!string.IsNullOrEmpty(questDefinition.profession))
            {
                _professionRequirement.SetDefinition(questDefinition);
                _requirements.Add(_professionRequirement);
            }

            // With no active requirement this stays 0, so every hero gets code 0 and lands in the
            // single list.
            _numberOfRequirementCombinations = 0;
            switch (_requirements.Count)
            {
                case 1:
                    _numberOfRequirementCombinations = 1;
                    break;
                case 2:
                    _numberOfRequirementCombinations = 3;
                    break;
                case 3:
                    _numberOfRequirementCombinations = 7;
                    break;
                default:
                    break;
            }
        }
    }
}
