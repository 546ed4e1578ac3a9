/*
 * Models a hero squad as a fixed list of slots, one per slot definition, each holding a hero or
 * null. Heroes are placed and removed by slot id or by hero instance id. Lookups scan the slots in
 * order and take the first match. The copy constructor gives a second squad its own slots and slot
 * definitions while pointing at the same hero objects, so later edits to one squad's slots leave
 * the other's alone.
 */
using System.Collections.Generic;
using Shared.Utils;
using Newtonsoft.Json;
using System.Security.Permissions;
using DalleMex.Game;

namespace DalleMex.Game {

    public class Squad {

        public readonly List<SquadSlot> SquadSlots;

        public readonly int MaxSize;

        /// <summary>
        /// Builds one empty slot per definition, in list order; MaxSize equals the definition count
        /// and stays fixed.
        /// </summary>
        public Squad(List<SquadSlotDefinition> definitions) {
            MaxSize = definitions.Count;
            SquadSlots = new List<SquadSlot>(MaxSize);
            foreach (SquadSlotDefinition def in definitions) {
                SquadSlot squadSlot = new SquadSlot {
                    SlotDefinition = def,
                    HeroData = null
                };
                SquadSlots.Add(squadSlot);
            }
        }

        /// <summary>
        /// Slot definitions are rebuilt field by field, but HeroData is assigned by reference, so
        /// both squads share the hero objects.
        /// </summary>
        public Squad(Squad sourceSquad) {
            MaxSize = sourceSquad.MaxSize;
            SquadSlots = new List<SquadSlot>(MaxSize);
            foreach (SquadSlot squadSlot in sourceSquad.SquadSlots) {
                SquadSlotDefinition sourceDefinition = squadSlot.SlotDefinition;
                SquadSlot copySquadSlot = new SquadSlot {
                    HeroData = squadSlot.HeroData,
                    SlotDefinition = new SquadSlotDefinition {
                        Id = sourceDefinition.Id,
                        Position = sourceDefinition.Position,
                        SquadHeroType = sourceDefinition.SquadHeroType,
                        SquadSlotType = sourceDefinition.SquadSlotType,
                        UnlockLevel = sourceDefinition.UnlockLevel
                    }
                };
                SquadSlots.Add(copySquadSlot);
            }
        }

        /// <summary>
        /// Only slots whose hero type is Hero must be filled. Empty slots of any other type still
        /// count as full, and a squad with no slots returns true.
        /// </summary>
        public bool IsSquadFull() {
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.HeroData == null && squadSlot.SlotDefinition.SquadHeroType == SquadHeroType.Hero) {
                    return false;
                }
            }
            return true;
        }

        public IHeroDataReadOnly GetHeroByInstanceId(int instanceId) {
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.HeroData != null && squadSlot.HeroData.InstId == instanceId) {
                    return squadSlot.HeroData;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when no slot holds the hero.
        /// </summary>
        public int GetSlotId(int heroInstId) {
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.HeroData == null) {
                    continue;
                }
                if (squadSlot.HeroData.InstId == heroInstId) {
                    return squadSlot.SlotDefinition.Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// An occupied slot is overwritten after a warning; an unknown slot id logs an error and
        /// leaves the squad unchanged.
        /// </summary>
        public void Add(IHeroDataReadOnly heroData, int slotId) {
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.SlotDefinition.Id == slotId) {
                    if (squadSlot.HeroData != null) {
                        Log.Warning("Adding hero to non-free slot!");
                    }
                    squadSlot.HeroData = heroData;
                    return;
                }
            }
            Log.Error("Squad.Add failed to add hero to slotId: " + slotId + ", this slot is not available in this Squad!");
        }

        public void Clear() {
            foreach (SquadSlot squadSlot in SquadSlots) {
                squadSlot.HeroData = null;
            }
        }

        /// <summary>
        /// Finds the hero's slot and clears it through Remove; a hero that is not in the squad only
        /// logs an error.
        /// </summary>
        public void RemoveByInstId(int heroInstId) {
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.HeroData != null && squadSlot.HeroData.InstId == heroInstId) {
                    Remove(squadSlot.SlotDefinition.Id);
                    return;
                }
            }
            Log.Error("There's no " + heroInstId + " in this squad");
        }

        /// <summary>
        /// An unknown slot id is ignored without logging.
        /// </summary>
        public void Remove(int slotId) {
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.SlotDefinition.Id == slotId) {
                    squadSlot.HeroData = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns a new list in slot order that skips empty slots, so its length can be below
        /// MaxSize.
        /// </summary>
        public List<IHeroDataReadOnly> GetHeroesList() {
            List<IHeroDataReadOnly> playerSquad = new List<IHeroDataReadOnly>();
            foreach (SquadSlot squadSlot in SquadSlots) {
                if (squadSlot.HeroData != null) {
                    playerSquad.Add(squadSlot.HeroData);
                }
            }

            return playerSquad;
        }
    }

    public class SquadSlot {
        public SquadSlotDefinition SlotDefinition;
        public IHeroDataReadOnly HeroData;
    }

    [System.Serializable]
    public class SquadSlotData {
        public int DefId;
        public int HeroInstId;
        public int HeroPlayerId;
    }
}
