/*
 * Shows a tutorial arrow that drags from one named element to another in a scene. Execution
 * removes any arrow already shown and schedules AddArrow after the parsed delay. The arrow and the
 * removal flag are static, so one arrow exists across all instances, and RemoveArrow, which
 * DragDropEndTutorialAction also calls, cancels an AddArrow that is still pending.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using Utils;

namespace DalleMex.Presentation
{
	public class DragDropTutorialAction : TutorialAction
	{
		private const string TutorialArrowPrefabId = "TutorialArrow";
		private static TutorialArrow _tutorialArrowPrefab;
		
		private string _scene;
		private string _elementName;
		private string _targetName;
		private float _duration;
		private float _delay;
		private Vector3 _offsetStart;
		private Vector3 _offsetEnd;
		
		private static TutorialArrow _tutorialArrow;
		
		private static bool _isRemoved = false;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_scene = id;
			_elementName = GetNextString();
			_targetName = GetNextString();
			_duration = GetNextFloat();
			_delay = GetNextFloat();
			// Each offset takes two parameters; Vector3(x, y) leaves z at 0, so the offsets shift
			// only in x and y.
			_offsetStart = new Vector3(GetNextFloat(), GetNextFloat());
			_offsetEnd = new Vector3(GetNextFloat(), GetNextFloat());
		}
		
		protected override void Execute()
		{
			base.Execute();

			RemoveArrow();
			
			_isRemoved = false;
			DelayedCall.To(AddArrow, _delay);
		}
		
		private void AddArrow()
		{
			if (_isRemoved) return;
			
			_tutorialArrowPrefab = Resources.Load<TutorialArrow>(TutorialArrowPrefabId);
			if (_tutorialArrowPrefab == null)
			{
				Log.Warning("Missing prefab for: " + nameof(TutorialArrow));
				return;
			}

			var start = Find.FindAnything(_scene, _elementName);
			var end = Find.FindAnything(_scene, _targetName);
			if (start == null)
			{
				Log.Error("Faild to find start, name:" + _elementName + " in:" + _scene);
				return;
			}
			
			if (end == null)
			{
				Log.Error("Faild to find end, name:" + _targetName + " in:" + _scene);
				return;
			}
			
			// The arrow is placed only on a start element that is active in the hierarchy;
			// otherwise a warning is logged and nothing is created.
			if (!start.gameObject.activeSelf || !start.gameObject.activeInHierarchy)
			{
				Log.Warning("Tutorial arrow cannot be added to " + _elementName + " in " + _scene + " because it's not active");
				return;
			}

			// The arrow is parented to the start element's parent and placed at the start position
			// plus the start offset, then animated toward the end element plus its offset.
			_tutorialArrow = Object.Instantiate(_tutorialArrowPrefab, start.position + _offsetStart, Quaternion.identity, start.parent);
			_tutorialArrow.DragFromTo(start, _offsetStart, end, _offsetEnd, _duration);
		}

		public static void RemoveArrow()
		{
			_isRemoved = true;
			if (_tutorialArrow != null)
			{
				_tutorialArrow.Hide();
				Object.Destroy(_tutorialArrow.gameObject);
				_tutorialArrow = null;
			}
		}
	}
}
