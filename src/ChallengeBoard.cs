/*
 * Builds the stage-select grid on the first Show. It adds one ChallengeBox per stage, plus an
 * extra-stage box once all stages are cleared. Tapping a box sets Game.CurrentLevel and loads the
 * Main scene. The board also fills in the crown count and scrolls to the row holding the highest
 * cleared stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TalreLia.StageSystem;


public class ChallengeBoard : MonoBehaviour
{
	[SerializeField] private CanvasGroup canvasGroup = default;
	[SerializeField] private Transform contents = default;
	[SerializeField] private ChallengeBox boxPrefab = default;
	[SerializeField] private ScrollRect scrollRect = default;
	[SerializeField] private Text crownCountText = default;

	private bool initialized;

	private void Awake()
	{
		Hide();
	}

	private void Init()
	{
		var stageData = Stages.Data;

		for (var i = 0; i < stageData.Length; ++i)
		{
			var data = stageData[i];
			var challenge = Instantiate(boxPrefab, contents);
			var id = data.Id;
			var isCleared = StageScoreManager.Default.MaxClearStageID >= id;
			// A stage is open when its ID is at most one above MaxClearStageID; with
			// MaxClearStageID 3, stage 4 is open and stage 5 is disabled.
			var isDisabled = StageScoreManager.Default.MaxClearStageID < (id - 1);
			challenge.Init(id.ToString(), () =>
			{
				Game.CurrentLevel = id;
				SceneManager.LoadScene("Main");
			}, isCleared, isDisabled, Crown.IsCrowned(data.Id));
		}

		// Adding Extra Stage
		if (Stages.IsAllCleared)
		{
			var challenge = Instantiate(boxPrefab, contents);
			var id = Stages.Data.Length + Game.MaxExtraClearedLevel + 1;
			var isCleared = false;
			var isDisabled = false;
			challenge.Init("Ex", () =>
			{
				Game.CurrentLevel = id;
				SceneManager.LoadScene("Main");
			}, isCleared, isDisabled, false);
		}

		crownCountText.text = $"{Crown.CollectCount}/{Crown.TotalCount}";

		var maxClearID = StageScoreManager.Default.MaxClearStageID;
		// Integer division rounds down to the start of a four-box row, so ID 6 gives 4; with 20
		// stages the position is 0.2 and the scroll value is 0.8, where 1 is the top.
		var maxClearRowIndex = (maxClearID / 4) * 4;
		var position = (float)maxClearRowIndex / Stages.Data.Length;
		scrollRect.verticalNormalizedPosition = 1f - position;
	}

	public void Show()
	{
		if (!initialized)
		{
			Init();
			initialized = true;
		}
		canvasGroup.Show();
	}

	public void Hide() => canvasGroup.Hide();
}
