/*
 * Holds one squad's heroes in parallel lists: HeroDatas and UnitDatas share indexes, and UnitViews
 * joins them once views are spawned in the same order. Lookups by squad position scan UnitDatas
 * and reuse the matching index in the other lists. Removal deletes that same index from each list,
 * which keeps them aligned.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;

namespace DalleMex.Presentation {
    public class FightSquad {
        public readonly List<IHeroDataReadOnly> HeroDatas = new List<IHeroDataReadOnly>();
        public readonly List<UnitData> UnitDatas = new List<UnitData>();
        public readonly List<UnitView> UnitViews = new List<UnitView>();

        /// <summary>
        /// Removes one slot from every list at the same index. The UnitViews guard lets this run
        /// before views exist, when that list is shorter.
        /// </summary>
        private void RemoveAt(int index) {
            HeroDatas.RemoveAt(index);
            UnitDatas.RemoveAt(index);
            if (index < UnitViews.Count) {
                UnitViews.RemoveAt(index);
            }
        }

        /// <summary>
        /// Matches by InstId, not by reference, so a different object with the same InstId removes
        /// the entry. Only the first match is removed, and a miss is logged instead of throwing.
        /// </summary>
        public void Remove(IHeroDataReadOnly heroData) {
            int index = -1;
            int i = 0;
            foreach (IHeroDataReadOnly heroDataInList in HeroDatas) {
                if (heroDataInList.InstId == heroData.InstId) {
                    index = i;
                    break;
                }

                i++;
            }

            if (index >= 0) {
                // Before spawning UnitViews is empty; RemoveAt then only touches the data lists.
                RemoveAt(index);
            } else {
                Log.Error("Trying to remove HeroData from squad that is not there!");
            }
        }

        public bool Contains(int instId) {
            foreach (var _heroData in HeroDatas) {
                if (_heroData.InstId == instId) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Unlike the InstId overload, this compares references, so only the exact object stored in
        /// HeroDatas counts.
        /// </summary>
        public bool Contains(IHeroDataReadOnly heroData) {
            foreach (IHeroDataReadOnly heroDataInList in HeroDatas) {
                if (heroDataInList == heroData) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SquadPositionIndex is a slot number, not a list index, so the first UnitData carrying it
        /// is returned, or null if none does.
        /// </summary>
        public UnitData GetUnitData(int squadPositionIndex) {
            foreach (var unitData in UnitDatas) {
                if (unitData.SquadPositionIndex == squadPositionIndex) {
                    return unitData;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Finds the list index through UnitDatas and returns the HeroDatas entry at that same
        /// index. Example: positions [4, 1] with a request for 1 give HeroDatas[1].
        /// </summary>
        public IHeroDataReadOnly GetHeroData(int squadPositionIndex) {
            for (var i = 0; i < UnitDatas.Count; i++) {
                var unitData = UnitDatas[i];
                if (unitData.SquadPositionIndex == squadPositionIndex) {
                    return HeroDatas[i];
                }
            }
            return null;
        }
        
        /// <summary>
        /// Same index lookup as GetHeroData, but it reads UnitViews, so it depends on views having
        /// been spawned for this squad.
        /// </summary>
        public UnitView GetUnitView(int squadPositionIndex) {
            for (var i = 0; i < UnitDatas.Count; i++) {
                var unitData = UnitDatas[i];
                if (unitData.SquadPositionIndex == squadPositionIndex) {
                    return UnitViews[i];
                }
            }
            return null;
        }
        
        /// <summary>
        /// Once views exist, their IsBoss flag decides; before spawning, the hero data is asked
        /// instead. An empty squad returns false.
        /// </summary>
        public bool HasBoss() {
            if (UnitViews.Count > 0) {
                foreach (UnitView unitView in UnitViews) {
                    if (unitView.IsBoss) {
                        return true;
                    }
                }
            } else {
                foreach (IHeroDataReadOnly heroData in HeroDatas) {
                    if (heroData.IsBoss()) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
