/*
 * Wires a UI button that captures the play screen's climax screenshot, saves it as a PNG in the
 * temporary cache and hands it with a message to a share call. Start sets the sprites, shows the
 * reward label when the profile qualifies, and registers a click handler. The handler blocks input
 * and runs ShareScreenshot as a coroutine, passing a callback that unblocks input, grants a
 * one-time gold reward if still eligible, and logs the share.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour
{
	public Sprite android_share_button_up;
	public Sprite android_share_button_down;
	public Sprite apple_share_button_up;
	public Sprite apple_share_button_down;
	public GameObject reward_label;
	public GoldGauge gold_gauge;
	public Blocker blocker;

	private void Start()
	{
		SpriteState sprite_state_share = new SpriteState() {
			pressedSprite = android_share_button_down
		};

		GetComponent<Image>().sprite = android_share_button_up;
		GetComponent<Button>().spriteState = sprite_state_share;

		// 「シェアすると 200黄金 がもらえるよ」みたいなラベルを表示するかどうか
		Profile profile = Util.GetProfile();
		if (IsProfileEligibleForReward(profile))
		{
			reward_label.SetActive(true);
		}

		GetComponent<Button>().onClick.AddListener(() => {
			blocker.SetBlocking(true);
			StartCoroutine("ShareScreenshot", new System.Action(() => {
				blocker.SetBlocking(false);
				// Eligibility is checked again when sharing completes, and the saved flag below
				// keeps the reward from being granted twice.
				if (IsProfileEligibleForReward(profile))
				{
					int reward = 200;
					BRARELORAnalytics.EarnGold(reward, "share");
					profile.AddGold(reward);
					// The gauge animation runs 0.25 seconds later through the root's scheduler and
					// is skipped if no gauge is assigned.
					Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
						if(gold_gauge != null)
						{
							gold_gauge.AnimateShareTransaction(reward); // 金が入る表現
						}
					}, 0.25f);

					Util.GetProfile().data.has_earned_share_reward = true;
					Util.GetProfile().Save();
					reward_label.SetActive(false); // リワードラベルを非表示にする
				}
				BRARELORAnalytics.ShareScreenshot(IsProfileEligibleForReward(profile));
			}));
		});
	}

	// シェア機能で黄金を貰える条件が満たされているか
	private bool IsProfileEligibleForReward(Profile profile)
	{
		// With 3 unlocked yoyo ids and no earlier reward the profile qualifies; with 2 it does
		// not.
		const int num_unlocks_needed = 3;		// ヨーヨーを指定数以上解除した場合にボーナス報酬

		return !profile.data.has_earned_share_reward &&	// シェアボーナスをもらったことがない
              	profile.data.unlocked_yoyo_ids.Count >= num_unlocks_needed;	// 解除済みヨーヨーの数が指定の数以上
	}

	System.Collections.IEnumerator ShareScreenshot(System.Action on_complete)
	{
		// Waiting for the end of the frame lets rendering finish before pixels are read.
		yield return new WaitForEndOfFrame();

		// Climaxのスクリーンショットを取る
		RenderTexture rt = GameObject.Find("play_root").GetComponent<PlayScreen>().GetClimaxScreenshot();

		// 一時ファイルを取る
		string file_path = Application.temporaryCachePath + "/screenshot.png";

		// 画像データキャプチャ
		RenderTexture.active = rt;
		Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
		tex.filterMode = FilterMode.Point;
		// ReadPixels copies from the active render texture, so active is set before this and
		// cleared after.
		tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		RenderTexture.active = null;

		// PNGにしてファイルに保存
		File.WriteAllBytes(file_path, tex.EncodeToPNG());

		// ファイルに保存できたら用済み
		Destroy(tex);

		Profile profile = Util.GetProfile();
		string share_message = string.Empty;
		string store_link = "http://game-store.example";
		if(IsProfileEligibleForReward(profile))
		{
			share_message = "This game will give me gold for sharing this with you!";
		}
		else
		{			
			share_message = "Get high with me in Yo to the Yo!";
		}
		share_message = share_message + " " + store_link + " #brarelor";

		Vector2 anchor_pos = RectTransformUtility.WorldToScreenPoint(Util.GetGUICamera(), transform.position);
		// Screen points have a bottom-left origin, so y is flipped: with a height of 1000, y 200
		// becomes 800.
		anchor_pos = new Vector2(anchor_pos.x, Screen.height - anchor_pos.y); // 座標系を変換しておく

		Util.GetRoot().GetComponent<PPSocial>().Share(
			"Yo to the Yo!", // シェアのタイトル
			share_message,
			file_path,
			anchor_pos, // ipad のポップオーバーを開く場所。
			on_complete
		);
	}
}
