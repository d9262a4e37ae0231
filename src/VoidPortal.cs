/*
 * Pulls the flying yoyo into the portal and through to the void in three phases tracked by flags.
 * Each Update measures the vertical gap between the yoyo and the portal. Within 10 units, the
 * first phase takes control, saves gravity and vertical speed and centers the yoyo. The second
 * eases it in until the gap drops below .16, and then a chain of tween callbacks plays the entry,
 * generates the void and returns control after the banter. OnDespawn clears the flags so the
 * portal can fire again.
 */
using DG.Tweening;

public class VoidPortal : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject overlay_fab;
    public UnityEngine.GameObject entry_fx_fab;
    public UnityEngine.Gradient gradient;
    public UnityEngine.AudioClip entry_clip;
    bool has_been_activated;
    bool has_halted;
    bool has_blasted_off;
    UnityEngine.Vector2 og_gravity;
    /// <summary>
    /// Stays -1 until activation stores the yoyo's vertical speed; the slow approach and the
    /// relaunch both use it.
    /// </summary>
    float og_vel = -1;

    void OnDespawn() {
        has_been_activated = false;
        has_blasted_off = false;
        has_halted = false;
        og_vel = -1;
    }

    void Update() {
        var yoyo = Util.GetYoyoBody();
        // The portal's y is always converted from layer 10 to layer 0, whatever wo.layer holds,
        // and the yoyo's y is divided by the root scale so both are in the same units.
        var portal_y = World.LayerToLayerTransform(10, 0, gameObject.GetComponent<WorldObjectRef>().wo.position.y);
        
        var dist_y = portal_y - yoyo.transform.position.y / Util.GetRootScale();
        // Serves as the duration of the horizontal centering tween, so the yoyo reaches x = 0 at
        // about the time it reaches the portal height.
        var time_to_portal = dist_y / (yoyo.velocity.y + yoyo.turbo.y);

        if (!has_been_activated && yoyo.is_flying) {
            if (dist_y < 10) {
                yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Uncontrolled>();
                var countdown = UnityEngine.Object.FindObjectOfType<Countdown>();
                var scientist = UnityEngine.Object.FindObjectOfType<Scientist>();
                countdown.Pause(true);
                scientist.TriggerEmotion("surprised");
                og_gravity = yoyo.gravity;
                og_vel = yoyo.velocity.y;
                // Keeping only the vertical speed and zeroing gravity and turbo leaves the yoyo
                // coasting straight up while the x tween centers it.
                yoyo.velocity = new UnityEngine.Vector2(0, yoyo.velocity.y);
                yoyo.gravity = UnityEngine.Vector2.zero;
                yoyo.turbo = UnityEngine.Vector2.zero;
                UnityEngine.Object.FindObjectOfType<BGMusic>().FadeTo(0.0f, 1.5f);
                DG.Tweening.ShortcutExtensions.DOMoveX(yoyo.transform, 0, time_to_portal);
                gameObject.GetComponentInChildren<SpriteMask>().maskedObjects.Add(yoyo.transform.parent);
                gameObject.GetComponentInChildren<SpriteMask>().updateSprites(yoyo.transform.parent);
                has_been_activated = true;
            }
        } else if (has_been_activated && !has_halted) {
            if (dist_y < .16f) {
                var countdown = UnityEngine.Object.FindObjectOfType<Countdown>();
                
                yoyo.velocity = UnityEngine.Vector2.zero;
                // Set before the tweens are created, so later frames skip this branch and the
                // callback chain is built only once.
                has_halted = true;
                yoyo.transform.DOShakePosition(3.5f, 0.0625f, 10, 90);
                var move_tween = yoyo.transform.DOLocalMoveY(yoyo.transform.localPosition.y + 1.3f, .45f)
                    .SetEase(DG.Tweening.Ease.InBack)
                    .SetDelay(3.5f)
                    .OnComplete(() => {
                        var entry_fx_go = Instantiate(entry_fx_fab);
		                entry_fx_go.transform.SetParent(transform, false);
                        Util.GetRoot().GetComponent<AudioPlayer>().Play(
                            entry_clip,
                            0.9f,
                            ChannelNames.affected,
                            loop: false
                        );

                        // The overlay goes to sibling index 0, behind the other GUI elements, and
                        // ignores raycasts. A second transparent copy named blocker is added after
                        // it and takes raycasts, so it catches input until the banter ends.
                        var overlay_go = Instantiate(overlay_fab);
                        overlay_go.transform.SetParent(Util.GetGUICanvas().transform, false);
                        overlay_go.transform.SetSiblingIndex(0);

                        var overlay_img = overlay_go.GetComponent<UnityEngine.UI.Image>();
                        overlay_img.raycastTarget = false;
                        overlay_img.color = new UnityEngine.Color(1, 1, 1, 0);

                        var blocker_go = Instantiate(overlay_fab);
                        blocker_go.name = "blocker";
                        blocker_go.transform.SetParent(Util.GetGUICanvas().transform, false);

                        var blocker_img = blocker_go.GetComponent<UnityEngine.UI.Image>();
                        blocker_img.raycastTarget = true;
                        blocker_img.color = new UnityEngine.Color(1, 1, 1, 0);

                        overlay_img.DOFade(1, .5f).OnComplete(() => {
                            Destroy(entry_fx_go);
                            var gradient_tween = overlay_img.DOGradientColor(gradient, 0.5f)
                                .SetLoops(9999);

                            countdown.SetTime(60);
                            // Relaunches upward at the saved speed plus 10; for example, 20 before
                            // activation gives 30.
                            yoyo.velocity = new UnityEngine.Vector2(0, og_vel) + new UnityEngine.Vector2(0, 10);
                            yoyo.world.GenerateVoid(World.LayerToLayerTransform(10, 0, gameObject.GetComponent<WorldObjectRef>().wo.position.y));
                            UnityEngine.Object.FindObjectOfType<TutorialRunner>().RunVoidBanter(() => {
                                // Runs once the banter finishes: it stops the looping gradient and
                                // removes the input blocker before the overlay fades out.
                                gradient_tween.Kill(false);
                                Destroy(blocker_go);
                                overlay_img.DOFade(0, .25f).OnComplete(() => {
                                    yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Fly>();
                                    yoyo.gravity = og_gravity;
                                    countdown.Pause(false);
                                    Util.GetProfile().data.num_times_reached_void += 1;
                                    Util.GetProfile().Save();
                                });
                            });
                        });
                    });
                move_tween.easeOvershootOrAmplitude = 3f;
            } else {
                // Slows the climb in proportion to the remaining gap, with a floor of 3. With
                // og_vel 20, a gap of 8 gives 20 * 5 / 10 = 10, while a gap of 4 gives 2, which is
                // raised to 3, so the yoyo keeps rising until the gap is below .16.
                yoyo.velocity = new UnityEngine.Vector2(yoyo.velocity.x, UnityEngine.Mathf.Max(3, og_vel * (dist_y - 3) / 10f));
            }
        }

        // String impulse grows linearly from 0 at 14 units to .06 at the portal, and stops past it.
        if (dist_y >= 0f && dist_y < 14f) {
            yoyo.yoyo_string.ApplyLoopImpulse(new UnityEngine.Vector2(0, .06f) * (1f - dist_y / 14f));
        }
    }
}
