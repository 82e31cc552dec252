using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using ProjectN.Game.StageMaker;
using ProjectN.Window;

namespace ProjectN.Game.Form
{
	/// <summary>
	/// The stage editor's form: new, load and save a stage, set its values, pick the tutorial step
	/// whose drag cells the board edits, test-play it and run the balance bot on it.
	/// </summary>
	public class StageMakerForm : MonoBehaviour
	{
		public StageMaker.StageMaker Stage;

		public int StageID = 1;

		public string SavePath = "stage.json";

		StageMakerViewModel Model
		{
			get { return Stage.ViewModel; }
		}

		/// <summary>
		/// The editor scene has no title: the windows are registered here and the palette opens on
		/// a new stage.
		/// </summary>
		IEnumerator Start()
		{
			OnNew();
			yield return StartCoroutine(WindowManager.Instance.Initialize());
			WindowManager.Instance.OpenImmediate<StageMakerWindow>();
		}

		public void OnNew()
		{
			SelectTutorial(null);
			Model.ClearView();
			Model.ClearModel();
			Model.UpdateMapSize();
		}

		/// <summary>
		/// Loads a stage of Map/map into the editor; the editor works on a copy, not on the cached
		/// stage.
		/// </summary>
		public void OnLoad(string stageID)
		{
			StageID = int.Parse(stageID);
			var data = StageDataProvider.Get(StageID);
			if (data == null)
			{
				Debug.Log("no stage " + stageID);
				return;
			}

			Edit(Copy(data));
		}

		public void OnLoadJson(string path)
		{
			SavePath = string.IsNullOrEmpty(path) ? SavePath : path;
			Edit(StageDataProvider.ConvertJson2StageData(File.ReadAllText(SavePath)));
		}

		public void OnSaveJson(string path)
		{
			SavePath = string.IsNullOrEmpty(path) ? SavePath : path;
			File.WriteAllText(SavePath, StageDataProvider.ConvertStateData2Json(StageDataProvider.ConvertModel2StageData(Model)));
			Debug.Log("saved " + SavePath);
		}

		/// <summary>
		/// Sets one stage value, written "Name=Value" (for example "ModeType=Jelly", "EndVolume=25").
		/// </summary>
		public void OnSet(string assignment)
		{
			Set(Model.data, assignment);

			if (assignment.StartsWith("NineByNine"))
			{
				var data = StageDataProvider.ConvertModel2StageData(Model);
				Edit(data);
				Model.data.tutorials.ForEach(t => t.dragList.RemoveAll(d => !Stage.CheckRange(d.col, d.row, d.action)));
			}
		}

		public void OnAddTutorial()
		{
			// A new step starts with an empty text, as the text box gives it.
			var tutorial = new TutorialData() { content = string.Empty };
			Model.data.isTutorial = true;
			Model.data.tutorials.Add(tutorial);
			SelectTutorial(tutorial);
		}

		public void OnSelectTutorial(string index)
		{
			SelectTutorial(Model.data.tutorials[int.Parse(index)]);
		}

		/// <summary>
		/// Sets one value of the selected tutorial step ("skip=drag", "content=...").
		/// </summary>
		public void OnSetTutorial(string assignment)
		{
			Set(Model.tutorialData, assignment);
		}

		/// <summary>
		/// Plays the edited stage with the editor's brain, then comes back to the editor.
		/// </summary>
		public void OnTest()
		{
			var data = Copy(StageDataProvider.ConvertModel2StageData(Model));
			var controller = MonoSingleton<StageController>.Instance;

			Stage.SetVisible(false);
			controller.SetVisible(true);
			WindowManager.Instance.OpenImmediate<GameWindow>();

			controller.BeginGame<StageMakerBrain>(data, StageID, null, null, true, false, (state) =>
			{
				WindowManager.Instance.Close<GameWindow>();
				WindowManager.Instance.OpenImmediate<StageMakerWindow>();
				controller.SetVisible(false);
				Stage.SetVisible(true);
			});
		}

		public void OnBalance(string count)
		{
			var data = Copy(StageDataProvider.ConvertModel2StageData(Model));
			var controller = MonoSingleton<StageController>.Instance;

			Stage.SetVisible(false);
			controller.SetVisible(true);
			WindowManager.Instance.OpenImmediate<GameWindow>();

			Stage.Balance.OnEnd = (isLeave) =>
			{
				WindowManager.Instance.Close<GameWindow>();
				WindowManager.Instance.OpenImmediate<StageMakerWindow>();
				controller.SetVisible(false);
				Stage.SetVisible(true);
			};
			Stage.Balance.Balance(StageID.ToString(), data, int.Parse(count));
		}

		void Edit(StageData data)
		{
			SelectTutorial(null);
			StageDataProvider.ConvertStageData2Model(Stage, data, Model);
		}

		/// <summary>
		/// Shows the drag cells of one tutorial step (none for null). The tiles of the step shown
		/// so far are taken off first, without touching its data, and the view model forgets them.
		/// </summary>
		void SelectTutorial(TutorialData tutorial)
		{
			Model.tutorialData = null;
			Model.UpdateTutorialTile();
			Model.Reset();
			Model.tutorialData = tutorial;
			Model.UpdateTutorialTile();
		}

		static StageData Copy(StageData data)
		{
			return StageDataProvider.ConvertJson2StageData(StageDataProvider.ConvertStateData2Json(data));
		}

		static void Set(object target, string assignment)
		{
			int at = assignment.IndexOf('=');
			string name = assignment.Substring(0, at).Trim();
			string text = assignment.Substring(at + 1);

			PropertyInfo prop = target.GetType().GetProperty(name);
			Type type = prop.PropertyType;
			object value = type.IsEnum ? Enum.Parse(type, text.Trim()) : Convert.ChangeType(text.Replace("\\n", "\n"), type);
			prop.SetValue(target, value, null);
		}
	}
}
