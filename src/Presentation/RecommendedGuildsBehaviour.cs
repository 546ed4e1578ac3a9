/*
 * Scrollable guild list backed by a recycling LoopScrollRect. Guild replies are loaded into the
 * shared GuildsModel, the list is read back from it and the scroll is refilled with that many
 * cells. The scroll then requests each visible cell through UpdateCellEvent, and each cell gets
 * the guild at its index.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Multiplayer;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

namespace DalleMex.Presentation
{
public class RecommendedGuildsBehaviour : Behaviour
{
    public LoopScrollRect LoopScroll;
    
    private List<GuildData> _allData;
    private GuildData _selectedItemData;
    
    public override void OnGameContextReady()
    {
        base.OnGameContextReady();
        _allData = new List<GuildData>();
        RefillCells();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnGuildsObtained(List<GuildBackendData> guilds)
    {
        Context.MultiplayerContext.GuildsModel.Load(guilds);
        _allData = Context.MultiplayerContext.GuildsModel.GetGuilds();
        RefillCells();
    }

    protected override void RegisterEvents()
    {
        base.RegisterEvents();
        LoopScrollModel loopScrollModel = GetComponent<LoopScrollModel>();
        loopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
    }

    protected override void UnregisterEvents()
    {
        base.UnregisterEvents();
        LoopScrollModel loopScrollModel = GetComponent<LoopScrollModel>();
        loopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
    }

    private void RefillCells()
    {
        // totalCount must be set before RefillCells so cells are created only for indexes that
        // exist in _allData.
        LoopScroll.totalCount = _allData.Count;
        LoopScroll.RefillCells();
    }

    private void OnUpdateCellEvent(Transform cell, int index)
    {
        RecommendedGuildBehaviour recommendedGuildBehaviour =
            cell.GetComponent<RecommendedGuildBehaviour>();
        recommendedGuildBehaviour.SetGuildData(_allData[index]);
    }
}
}
