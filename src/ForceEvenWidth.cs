using UnityEngine;
using UnityEngine.UI;

public class ForceEvenWidth : MonoBehaviour {
  public void Sync() {
    // Rounded up first, so a fractional width also ends even.
    float pw = Mathf.Ceil(GetComponent<Text>().preferredWidth);
    // Odd widths grow by one: 36.4 ceils to 37 and then becomes 38, while 36 stays 36.
    if (pw % 2 != 0) {
      GetComponent<LayoutElement>().preferredWidth = pw + 1;
    }
    else {
      GetComponent<LayoutElement>().preferredWidth = pw;
    }
  }
}
