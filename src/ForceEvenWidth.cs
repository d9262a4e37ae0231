using UnityEngine;
using UnityEngine.UI;

public class ForceEvenWidth : MonoBehaviour {
  public void Sync() {
    float pw = GetComponent<Text>().preferredWidth;
    if (pw % 2 != 0) {
      GetComponent<LayoutElement>().preferredWidth = pw + 1;
    }
    else {
      GetComponent<LayoutElement>().preferredWidth = pw;
    }
  }
}
