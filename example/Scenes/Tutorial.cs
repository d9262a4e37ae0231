using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	// TutorialRunner's prefabs: the tap capturer over the whole GUI canvas, the throw hint (a world
	// sprite), the steering hint and the pointer (a label sized to its text, its 16 x 16 arrow beside).
	static void TutorialFabs (TutorialRunner tutorial) {
		tutorial.tap_capturer_fab = Stretch(Go("tap_capturer", null, typeof(Image), typeof(TapCapturer)));
		tutorial.how_to_throw_fab = Go("how_to_throw", null, typeof(SpriteRenderer));
		Anim(tutorial.how_to_throw_fab, "how_to_throw");
		var steer = Ui<CanvasGroup>("steer_instruction", null, 60, 30);
		Ui<Image>("arrow", steer.transform, 30, 30);
		tutorial.steer_instruction_fab = steer.gameObject;
		var pointer = Ui<Text>("tutorial_pointer", null, 0, 0);
		pointer.gameObject.AddComponent<TutorialPointer>();
		var fit = pointer.gameObject.AddComponent<ContentSizeFitter>();
		fit.horizontalFit = fit.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		var arrow = Ui<Image>("arrow", pointer.transform, 16, 16).gameObject.AddComponent<AnimatedImage>();
		arrow.frames = new[] { "arrow_0", "arrow_1" }.Select(n => {
			var s = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 100);
			s.name = n;
			return s;
		}).ToList();
		arrow.fps = 8;
		arrow.use_unscaled_time = true;
		tutorial.tutorial_pointer_fab = pointer.gameObject;
	}
}
