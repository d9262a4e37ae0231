/*
 * Sets its child Text to the signed-in or signed-out label for a login button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoogleLoginButton : MonoBehaviour {
  public string logged_in_str = "SIGN OUT OF GOOGLE";
  public string logged_out_str = "SIGN IN WITH GOOGLE";

  public void SetStatus(bool is_logged_in) {
    string status_str = logged_out_str;
    if (is_logged_in) {
      status_str = logged_in_str;
    }
    GetComponentInChildren<Text>().text = status_str;
  }
}
