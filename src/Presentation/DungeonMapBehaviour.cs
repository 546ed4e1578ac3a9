/*
 * Builds one button entry for each stage of the current dungeon, numbered from 1, and sets that
 * count on the looping scroll view. Cells are filled on demand: the scroll model raises
 * UpdateCellEvent with a cell and its index, and the matching entry is handed to that cell's strip
 * holder.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class DungeonMapBehaviour : Behaviour
    {
        public DungeonLoopScrollModel DungeonLoopScrollModel;
        public LoopScrollRect ScrollView;

        private List<DungeonMapButtonData> _allData;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            _allData = new List<DungeonMapButtonData>();

            // When there is no current dungeon definition, the stage list is requested for id 0.
            int defId = 0;
            if (GameContext.DungeonModelReadOnly.CurrentDungeonDefinition != null)
            {
                defId = GameContext.DungeonModelReadOnly.CurrentDungeonDefinition.def_id;
            }

            List<DungeonDefData> all = DefinitionsModel.DungeonDefModel.GetDefinitionForDungeon(defId);
            // Numbering starts at 1, so the first stage becomes "Boss 1" in the stage popup
            // caption.
            int order = 1;
            foreach (var stage in all)
            {
                _allData.Add(new DungeonMapButtonData
                {
                    Definition = stage,
                    Order = order
                });
                order++;
            }
            RefillCells();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            DungeonLoopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            DungeonLoopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        private void RefillCells()
        {
            // totalCount is set before RefillCells, so the scroll view only asks for indices from
            // 0 to _allData.Count - 1 in OnUpdateCellEvent.
            ScrollView.totalCount = _allData.Count;
            ScrollView.RefillCells();
        }

        private void OnUpdateCellEvent(Transform cell, int index)
        {
            // Cells come from DungeonLoopScrollModel, which hands out
            // DungeonMapStripHolderBehaviour objects, so this component is present.
            var csItem = cell.GetComponent<DungeonMapStripHolderBehaviour>();
            csItem.SetData(_allData[index]);
        }
    }
}
