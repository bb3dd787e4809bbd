/*
 * Skin-selection window. Show calls Prepare, which builds one SkinButton per entry in
 * GameManager.Skins and refreshes each one, then fades the CanvasGroup in on the next frame. A
 * button tap reaches SelectSkin, which either applies the skin or flashes the button and shows its
 * unlock condition. GameManager must be assigned before Show, because Prepare reads its Skins
 * array.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinWindow : MonoBehaviour
{
	[SerializeField] SkinButton buttonPrefab;
	[SerializeField] Transform content;
	[SerializeField] Text unlockCondition;

	SkinButton[] buttons;

	/// <summary>
	/// Supplies the sprite list in Prepare and receives UpdateSkin calls from SelectSkin.
	/// </summary>
	public Game GameManager { get; internal set; }

	void Awake()
	{
		// The window starts hidden and only appears through Show.
		CloseSkinWindow();
	}

	/// <summary>
	/// スキンボタンタップ時
	/// </summary>
	public void SelectSkin(int index)
	{
		unlockCondition.text = string.Empty;
		// On unlock, every highlight is cleared and then exactly one is set, so only one button is
		// ever marked as selected.
		if (Skin.IsUnlocked(index)) // 解放済み
		{
			// スキンセット
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].SetSelected(false);
			}
			buttons[index].SetSelected(true);
			Skin.CurrentSkinIndex = index;
			GameManager.UpdateSkin(index);
			if (index == (int)Skin.IdentifyNumber.IPad)
			{
				ShowConditionMessage("Thank you for playing!");
			}
		}
		else // 解放されていない
		{
			// フラッシュして解放条件表示
			buttons[index].Flash();
			ShowConditionMessage(index);
		}
	}

	void ShowConditionMessage(int index)
	{
		ShowConditionMessage(Skin.GetUnlockConditionMessage(index));
	}

	void ShowConditionMessage(string message)
	{
		unlockCondition.text = message;
	}

	void Prepare()
	{
		// 条件文クリア
		unlockCondition.text = string.Empty;

		// スキンボタンの数だけインスタンス生成
		if (buttons == null)
		{
			// The array size is fixed on the first call, so buttons created earlier are reused
			// when the window opens again.
			buttons = new SkinButton[GameManager.Skins.Length];
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] == null)
			{
				var button = Instantiate(buttonPrefab, content);
				buttons[i] = button;
			}

			// 選択状態を更新
			buttons[i].SetSelected(i == Skin.CurrentSkinIndex);

			// 解放状態に応じたスキン情報を渡す
			var unlocked = Skin.IsUnlocked(i);
			// Copies the loop variable so that each closure keeps its own index; capturing i
			// itself would hand every button the final value of the loop.
			var index = i;
			buttons[i].Init(unlocked, GameManager.Skins[i], Skin.GetProgress(i), () => SelectSkin(index));
		}
	}

	/// <summary>
	/// スキンウィンドウを開く
	/// </summary>
	public void Show()
	{
		Prepare();
		// Showing one frame after Prepare lets the newly created buttons be laid out before the
		// window becomes visible.
		LerpUtil.Delay1FrameStart(this, () => GetComponent<CanvasGroup>().Show());
	}

	/// <summary>
	/// ボタンから呼ばれるスキンウィンドウを閉じる
	/// </summary>
	public void CloseSkinWindow()
	{
		GetComponent<CanvasGroup>().Hide();
	}
}
