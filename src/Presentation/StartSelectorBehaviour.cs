/*
 * Builds one button per start definition and, when one is clicked, applies that start profile and
 * closes the selector scene. Awake takes the definition model from the game context, and Start
 * creates the buttons, each labelled and named by its definition's id. The click handler looks the
 * definition up again by def_id and sets debug button visibility from it. It then processes
 * SetStartDataInput through the command processor, unloads the StartSelector scene and raises
 * StartProfilSelectedEvent.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using static DalleMex.Preloader.ApplicationStart;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class StartSelectorBehaviour : PixelUnityBehavior<PresentationContext>
	{
		public Button StartButtonPrefab;
		public Transform Container;

		private DefModel<StartsDefData, StartDefData> _startDefModel;
		private CoreLoopModel _coreLoopModel;
		
		private void Awake()
		{
			Init(Context.GameContext.DefinitionsModel.StartDefModel, Context.CoreLoopModel);
		}

		private void Init(DefModel<StartsDefData, StartDefData> startDefModel, CoreLoopModel coreLoopModel)
		{
			_startDefModel = startDefModel;
			_coreLoopModel = coreLoopModel;
		}

		private void Start()
		{
			var startDefDatas = _startDefModel.GetDefinitions();
			for (var i = 0; i < startDefDatas.Count; i++)
			{
				var button = Instantiate(StartButtonPrefab, Container);

				var buttonText = button.GetComponentInChildren<TextMeshProUGUI>();
				// Copied to locals so that each click lambda captures its own def_id; the loop
				// variable i is shared across iterations and would not work for this.
				var startId = startDefDatas[i].id;
				var startDefId = startDefDatas[i].def_id;
				buttonText.text = startId;
				button.gameObject.name = startId;
				button.onClick.AddListener(() => OnButtonClicked(startDefId));
			}
		}

		private void OnButtonClicked(int startDefId)
		{
			var startSelectedData = _startDefModel.GetDefinition(startDefId, false, true);
			
			Context.EventAggregator.Trigger(new DebugPanelBehaviour.SetDebugButtonsVisiblityRequestedEvent()
			{
				Visible = startSelectedData.show_debug_buttons
			});
			
			ApplyStartData(startSelectedData);
		}

		private void ApplyStartData(StartDefData startDefData)
		{
			var setStartProfilInput = new SetStartDataInput()
			{
				StartDefId = startDefData.def_id
			};

			Context.GameContext.CommandProcessor.Process(setStartProfilInput, true);
			SceneManager.UnloadSceneAsync("StartSelector");
			
			Context.MainContext.EventAggregator.Trigger(typeof(StartProfilSelectedEvent));
		}
	}
}
