/*
 * Scene harness for the slot filler: Awake creates lists for codes 0 to 7 and fills them with 15
 * random candidates, and OnClick hands them to QuestSlotsFiller.TryFillByHeuristic. Each generated
 * candidate has code 0, 0 stars and a power from 10 to 10000. The lists are then sorted by
 * descending power, the same way CandidatesPreparer sorts its lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FillSlotsBehaviour : MonoBehaviour
    {
        private Dictionary<int, List<QuestCandidate>> _heroesDict;

        /// <summary>
        /// Picks an index with probability proportional to its weight. rnd is drawn from 0 up to,
        /// but not including, the sum, and the first index whose running sum exceeds rnd wins.
        /// Example: weights 20, 8, 8 sum to 36, and rnd 25 passes 20 and stops at 28, returning 1.
        /// </summary>
        private int RandomIndexByWeights(List<int> weights)
        {
            int sum = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                sum += weights[i];
            }
            int rnd = UnityEngine.Random.Range(0, sum);
            sum = 0;
            for (int i = 0; i < weights.Count; i++)
            {
               sum += weights[i];
               if (rnd < sum)
               {
                   return i;
               }
            }
            return weights.Count-1;
            
        }

        void Awake()
       {
            
            _heroesDict = new Dictionary<int, List<QuestCandidate>>();
           for (int i = 0; i <= 7; i++)
           {
               _heroesDict[i] = new List<QuestCandidate>();
           }
            
            OnGenerateClicked();
        }

        /// <summary>
        /// Clears the lists first, so repeated calls replace the candidates instead of adding to
        /// them.
        /// </summary>
        public void OnGenerateClicked()
        {
            for (int i = 0; i <= 7; i++)
            {
                _heroesDict[i].Clear();
            }

            List<int> weights = new List<int>();
            weights.Add(20);
            weights.Add(8);
            weights.Add(8);
            weights.Add(2);
            weights.Add(8);
            weights.Add(2);
            weights.Add(2);
            weights.Add(1);
            int count = 15;
            
            int id = 0;
            for (int i = 1; i <= count; i++)
            {
                int power = UnityEngine.Random.Range(10, 10001);
                int req = 0;
                QuestCandidate cand = new QuestCandidate()
                    {Id = ++id, Power = power, Stars = 0 , RequirementsCode=req};
                _heroesDict[req].Add(cand);
            }
            
            for (int i = 0; i <= 7; i++)
            {
                _heroesDict[i].Sort((x,y) => CandidatesCombinator.SortByPowerDescending(x,y));
            }
        }

        public void OnClick()
        {
            QuestSlotsFiller filler = new QuestSlotsFiller();
            // If this returns no candidates, the call is repeated with the last argument raised to
            // 5000.
            var resultList = filler.TryFillByHeuristic(_heroesDict, 4, 7, 5000, 1800);
            if (resultList.Count == 0)
            {
                resultList = filler.TryFillByHeuristic(_heroesDict, 4, 7, 5000, 5000);
            }
            UnityEngine.Debug.Log("================================");
        }
    }
}
