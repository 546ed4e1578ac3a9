/*
 * Picks the living unit nearest to a background click and has it show a random line of small talk.
 * The click is converted to world space with the fight camera. Candidates come from both fight
 * teams, skipping null and dead views. Lines are filtered from the fight text definitions by team
 * side, core loop and condition, and the chosen one goes out as a FightUnitSmallTalkRequested
 * event.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using Shared.Utils;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class CatClickComponent : FightComponentBehaviour
	{
		/// <summary>
		/// Radius in world units; a click farther than this from every unit pivot selects nothing.
		/// </summary>
		private const float MaxDistanceToAcceptClick = 3f;

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			base.EventAggregator.Register<BgClickEvent>(OnClicked, HandlerPriority.NORMAL);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			base.EventAggregator.Unregister<BgClickEvent>(OnClicked);
		}

		private void OnClicked(BgClickEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}
			Vector3 worldClickPosition = base.FightBaseBehaviour.Camera.ScreenToWorldPoint(Input.mousePosition);
			UnitView nearestUnitView = GetNearestUnitView(worldClickPosition);
			if (nearestUnitView != null)
			{
				ShowSmallTalk(nearestUnitView);
			}
		}

		private UnitView GetNearestUnitView(Vector3 worldClickPosition)
		{
			FightTeam leftFightTeam = base.FightViewDataProvider.LeftFightTeam;
			FightTeam rightFightTeam = base.FightViewDataProvider.RightFightTeam;
			List<UnitView> list = new List<UnitView>();
			// Either team may be null, and then its units are simply not collected.
			if (leftFightTeam != null)
			{
				foreach (FightSquad squad in leftFightTeam.Squads)
				{
					foreach (UnitView unitView in squad.UnitViews)
					{
						if (unitView != null && !unitView.IsUnitDead)
						{
							list.Add(unitView);
						}
					}
				}
			}
			if (rightFightTeam != null)
			{
				foreach (FightSquad squad2 in rightFightTeam.Squads)
				{
					foreach (UnitView unitView2 in squad2.UnitViews)
					{
						if (unitView2 != null && !unitView2.IsUnitDead)
						{
							list.Add(unitView2);
						}
					}
				}
			}
			float nearestDistance = float.MaxValue;
			UnitView result = null;
			foreach (UnitView item in list)
			{
				// Vector2.Distance drops z, so only the on-screen x and y of the pivot count.
				float distance = Vector2.Distance(item.GetPivotTransform().position, worldClickPosition);
				// Using <= means that on equal distances the later unit wins, and right-team units
				// come after left-team units in the list.
				if (distance <= nearestDistance && distance <= MaxDistanceToAcceptClick)
				{
					nearestDistance = distance;
					result = item;
				}
			}
			return result;
		}

		private void ShowSmallTalk(UnitView nearest)
		{
			List<FightTextDefData> list = new List<FightTextDefData>();
			foreach (FightTextDefData datum in DefinitionsModel.FightTextsDefModel.GetData().Data)
			{
				bool flag = false;
				// A line must match the unit's side and this component's core loop before its
				// condition is checked.
				if (datum.is_left_team == nearest.IsLeftTeam && datum.loop.ToEnum<CoreLoop>() == CoreLoop)
				{
					// An empty or whitespace condition applies only to non-boss units. "Boss"
					// applies only to bosses, and any other value must equal the unit's Id,
					// whether or not it is a boss.
					if (string.IsNullOrWhiteSpace(datum.condition) && !nearest.IsBoss)
					{
						flag = true;
					}
					else if (datum.condition == "Boss" && nearest.IsBoss)
					{
						flag = true;
					}
					else if (datum.condition == nearest.Id)
					{
						flag = true;
					}
				}
				if (flag)
				{
					list.Add(datum);
				}
			}
			// If no line matches, no event is sent and the click has no visible effect.
			if (list.Count > 0)
			{
				FightTextDefData fightTextDefData = list.Random();
				EventAggregator.Trigger(new FightUnitSmallTalkRequested
				{
					CoreLoop = CoreLoop,
					UnitView = nearest,
					Text = fightTextDefData.text,
					Duration = fightTextDefData.duration
				});
			}
		}
	}
}
